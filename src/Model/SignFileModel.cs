namespace SolraVia.Model
{
    public class SignFileModel
    {
        /// <summary>
        /// The PDF as base64; empty when signing failed.
        /// </summary>
        public string base64String { get; set; }
    }
}

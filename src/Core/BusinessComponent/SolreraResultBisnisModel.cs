namespace SoldeVex.ZentaRa.Product.Core.BusinessComponent
{
    /// <summary>
    /// The result of a business rule: its outcome and the message it carries, empty at first.
    /// </summary>
    public class SolreraResultBisnisModel
    {
        public ResultType Result { get; set; }
        public string Message { get; set; } = "";
    }

    public enum ResultType
    {
        Success
    }
}

namespace SoldeVex.ZentaRa.Product.Core.DataContract
{
    /// <summary>
    /// The result of a call: whether it succeeded, its message and the data it returns. A new
    /// result already holds an empty message, so callers can set its fields at once.
    /// </summary>
    public class SolreraResult
    {
        public bool success { get; set; }
        public MessageResult message { get; set; } = new MessageResult();
        public object data { get; set; }
    }

    /// <summary>
    /// A message for the caller: its type ("S", "W" or "E"), text, code, the action the user may
    /// take and a second message that goes with it.
    /// </summary>
    public class MessageResult
    {
        public string type { get; set; }
        public string text { get; set; }
        public string code { get; set; }
        public string action { get; set; }
        public MessageResult message2 { get; set; }
    }
}

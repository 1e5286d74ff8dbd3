namespace BrineTor.Data
{
    /// <summary>
    /// A message from the news server. An empty Ip is for everyone; otherwise it is shown only on
    /// the machine with that external address.
    /// </summary>
    public class News
    {
        public int Id { get; set; }

        public string Ip { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }
    }
}

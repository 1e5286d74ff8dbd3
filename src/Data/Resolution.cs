namespace BrineTor.Data
{
    /// <summary>
    /// A row of the Resolution table: a screen resolution such as "1920x1080" that downloads ask for.
    /// </summary>
    public class Resolution
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }
    }
}

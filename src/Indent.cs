namespace Alririo
{
    /// <summary>
    /// A run of spaces put before each line; Zero is recognised by reference.
    /// </summary>
    public class Indent : IIndent
    {
        public static readonly Indent Zero = new Indent(0);

        private readonly string spaces;

        public Indent(int count) => this.spaces = new string(' ', count);

        public override string ToString() => this.spaces;
    }
}

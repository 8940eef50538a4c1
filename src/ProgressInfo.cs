/*
 * Immutable count-of-total progress; Completed holds whenever Count equals Total, Empty's 0 of 0
 * included.
 */
namespace Alririo
{
    public record ProgressInfo(long Count, long Total)
    {
        public long Count { get; init; } = Count;

        public long Total { get; init; } = Total;

        public bool Completed => Count == Total;

        public static readonly ProgressInfo Empty = new ProgressInfo(0, 0);
    }
}

/*
 * Pairs a local and a remote timestamp, with Delay as their difference, value equality over both,
 * and a ToString that lists both times and the formatted delay.
 */
using System;
using System.Collections.Generic;

namespace Alririo
{
    public struct DualTime : IEquatable<DualTime>
    {
        public DualTime(DateTimeOffset local, DateTimeOffset remote)
        {
            Local = local;
            Remote = remote;
        }

        public DateTimeOffset Local { get; }
        public DateTimeOffset Remote { get; }

        public override string ToString() => string.Join(", ", ToStringAtoms);

        /// <summary>
        /// Positive when Remote is later than Local.
        /// </summary>
        public TimeSpan Delay => Remote - Local;

        public override int GetHashCode() => unchecked(-691572389 * -1521134295 + Local.GetHashCode()) * -1521134295 + Remote.GetHashCode();

        public override bool Equals(object obj) => obj is DualTime other && Equals(other);

        /// <summary>
        /// DateTimeOffset.Equals compares instants, so one moment written with different offsets
        /// still counts as equal.
        /// </summary>
        public bool Equals(DualTime other) => Local.Equals(other.Local) && Remote.Equals(other.Remote);

        private IEnumerable<string> ToStringAtoms
        {
            get
            {
                yield return "Local: " + Local.ToStringFullDateTimeWithMilliseconds();
                yield return "Remote: " + Remote.ToStringFullDateTimeWithMilliseconds();
                yield return "Delay: " + Delay.Format();
            }
        }

        public static bool operator ==(DualTime left, DualTime right) => left.Equals(right);
        public static bool operator !=(DualTime left, DualTime right) => !(left == right);
    }
}

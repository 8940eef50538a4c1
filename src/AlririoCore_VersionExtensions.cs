/*
 * Replaces a zero Revision with the current local year's last two digits, followed by day-of-year
 * divided by 7 as two digits; other versions return unchanged.
 */
using System;

namespace Alririo
{
    public static class AlririoCore_VersionExtensions
    {
        public static Version WithDefaultRevision(this Version self)
        {
            if (self.Revision == 0)
            {
                var now = DateTimeOffset.Now;
                var revision = now.Year.ToString().Tail(2) + (now.DayOfYear / 7).ToString("D2");
                return new Version(self.Major, self.Minor, self.Build, int.Parse(revision));
            }
            return self;
        }
    }
}

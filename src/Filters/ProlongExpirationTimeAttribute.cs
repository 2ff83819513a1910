/*
 * A Hangfire job filter that sets a job's expiration timeout to ten days whenever a state is
 * applied or unapplied, which keeps finished jobs in storage for that long.
 */
using Hangfire.Common;
using Hangfire.States;
using Hangfire.Storage;
using System;

namespace TorroRex.API.Filters
{
    public class ProlongExpirationTimeAttribute : JobFilterAttribute, IApplyStateFilter
    {
        /// <summary>
        /// This value is in days and is converted with TimeSpan.FromDays.
        /// </summary>
        const int EXPIRATION_TIMEOUT = 10;

        public void OnStateApplied(ApplyStateContext filterContext, IWriteOnlyTransaction transaction)
        {
            filterContext.JobExpirationTimeout = TimeSpan.FromDays(EXPIRATION_TIMEOUT);
        }

        public void OnStateUnapplied(ApplyStateContext context, IWriteOnlyTransaction transaction)
        {
            context.JobExpirationTimeout = TimeSpan.FromDays(EXPIRATION_TIMEOUT);
        }
    }
}

/*
 * Analytics backend contract: Init with a user id and an integer session id, add named parameters,
 * send named events at an EnumPriority level with or without a data dictionary, and call Flush.
 */
using System.Collections.Generic;
using GaltaNo.Analytics;

namespace GaltaNo.Analytics
{
    public interface IAnalyticsSystem
    {
        void Init(string userId, int sessionId);
        void AddParameter(string name, object value);
        void SendEvent(string name, EnumPriority priority);
        void SendEvent(string name, IDictionary<string, object> data, EnumPriority priority);
        void Flush();
    }
}

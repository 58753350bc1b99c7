// Stand-in for the Umeng analytics SDK (Umeng.Analytics): no network here, so an event is not sent anywhere.
namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId) { }
    }
}

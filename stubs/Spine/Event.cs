// Stand-in for Spine.Event and Spine.EventData: a keyed event of an animation, raised when the track time passes it.
namespace Spine
{
    public class EventData
    {
        public string Name { get; }
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public string String { get; set; }

        public Event(EventData data, string @string) { Data = data; String = @string; }
    }
}

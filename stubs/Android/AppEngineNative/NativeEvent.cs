// Stand-in for the event object of the phone's native app-engine library, as its observers receive it.
namespace AndroidStandIns
{
    public class NativeEvent
    {
        private readonly string type;
        private readonly string jsonAttributes;

        public NativeEvent(string type, string jsonAttributes)
        {
            this.type = type;
            this.jsonAttributes = jsonAttributes;
        }

        public string getType()
        {
            return type;
        }

        // null when the event was posted without attributes.
        public string getJsonAttributes()
        {
            return jsonAttributes;
        }
    }
}

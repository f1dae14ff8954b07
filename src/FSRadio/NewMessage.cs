/*
 * NewMessage pairs a message id with a User and a Message; JSNewMessage carries only recipient and
 * text strings.
 */
namespace FSRadio
{
    public class NewMessage
    {
        public int MessageId { get; set; }

        public User User { get; set; }

        public Message Message { get; set; }
    }

    public class JSNewMessage
    {
        public string to { get; set; }
        public string text { get; set; }
    }
}

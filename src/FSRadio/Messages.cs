/*
 * Loads the whole conversation through RestController when the form is first shown, then polls for
 * newer messages on a timer and appends them to the list box. lastMessageId is shared by both
 * steps: every added message can raise it, and each poll asks only for messages after it. The
 * timer starts only after the history has loaded, so the first poll already has a starting id.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// The messages exchanged with one other user, oldest first, checked for new ones from that
    /// user every ten seconds while the window is open.
    /// </summary>
    public class Messages : Form
    {
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };
        private readonly Timer timer = new Timer { Interval = 10000 };
        private readonly User user;
        private int lastMessageId;

        public Messages(User user)
        {
            this.user = user;
            Text = "Messages - " + user.Callsign;
            Width = 500;
            Controls.Add(list);
            timer.Tick += (s, e) => LoadNewMessages();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var history = FSRadioMain.Instance.RestController.GetMessages(user.UserId);
            foreach (var message in history?.Messages ?? Enumerable.Empty<Message>())
            {
                // Messages from the other user in the history are labelled with their callsign;
                // all others are shown as sent by "Me".
                Add(message.FromUser == user.UserId ? user.Callsign : "Me", message);
            }
            timer.Start();
        }

        private void LoadNewMessages()
        {
            // A null result from the controller is treated as no new messages.
            foreach (var newMessage in FSRadioMain.Instance.RestController.GetNewMessages(user.UserId, lastMessageId) ?? Enumerable.Empty<NewMessage>())
            {
                // Falls back to this window's user callsign when a message carries no user.
                Add(newMessage.User?.Callsign ?? user.Callsign, newMessage.Message);
            }
        }

        private void Add(string from, Message message)
        {
            // Math.Max keeps the mark from moving backwards if messages arrive out of id order.
            lastMessageId = Math.Max(lastMessageId, message.MessageId);
            list.Items.Add($"{message.DateSent:g}  {from}: {message.Text}");
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Disposing the timer stops further ticks, so polling ends with the window.
            timer.Dispose();
            base.OnFormClosed(e);
        }
    }
}

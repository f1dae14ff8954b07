/*
 * A single message links sender and recipient by Guid, and MessageHistory groups a list of
 * messages between two User objects.
 */
using System;
using System.Collections.Generic;

namespace FSRadio
{
    public class Message
    {
        public int MessageId { get; set; }
        public String Text { get; set; }
        public DateTime DateSent { get; set; }
        public Boolean Read { get; set; }
        public Guid FromUser { get; set; }
        public Guid ToUser { get; set; }
    }

    /// <summary>
    /// Refers to users as full User objects, whereas Message holds only their Guids.
    /// </summary>
    public class MessageHistory
    {
        public User FromUser { get; set; }
        public User ToUser { get; set; }
        public List<Message> Messages { get; set; }
    }
}

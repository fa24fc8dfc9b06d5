using System;
using System.Collections.Generic;

/// <summary>
/// Chat history of this session. fox adds each message the server sends; views read it and listen
/// for new ones.
/// </summary>
public static class Chat
{
    public class Message
    {
        public string id;
        public string text;
        public string login;
        public string name;
        public string time;
        public string lang;
        public int level;
        public int likes;
    }

    public static event Action<Message> OnReciveMessage;

    static List<Message> messages = new List<Message>();

    public static IEnumerable<Message> GetMessages()
    {
        return messages;
    }

    public static void AddMessage(string id, string text, string lang, string login, string name, int level, int likes)
    {
        var m = new Message() { id = id, text = text, lang = lang, login = login, name = name, level = level, likes = likes, time = DateTime.Now.ToString("HH:mm") };
        messages.Add(m);
        if (OnReciveMessage != null)
            OnReciveMessage(m);
    }
}

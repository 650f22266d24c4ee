namespace paConsole.UI.Chat
{
    /// <summary>
    /// A chat participant: the name messages are shown under and the index of the color they are
    /// shown in.
    /// </summary>
    public class ChatUser
    {
        public ChatUser(string userName, int color)
        {
            UserName = userName;
            Color = color;
        }

        public string UserName { get; private set; }

        public int Color { get; private set; }
    }
}

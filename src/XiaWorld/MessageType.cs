namespace XiaWorld
{
    public enum MessageType
    {
        // Wnd_Message's confirm mode 2, answered with "1" (as UILogicMode_IndividualCommand passes it).
        ConfirmCancel = 2
    }
}

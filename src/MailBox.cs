namespace VMeterTools
{
    /// <summary>
    /// This holds a message for one slave together with a resend counter and a status. All fields
    /// are plain value-type or string fields with no validation.
    /// </summary>
    public struct MailBox
    {
       public int SlaveID;
       public string Sent;
       public int ReSentCount;
       public int Status;
    }
}

namespace JALRANO.Core
{
    /// <summary>An alert sent through MessagingCenter ("message") for whoever shows it.</summary>
    public class MessagingCenterAlert
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string Cancel { get; set; }
    }
}

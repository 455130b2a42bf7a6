namespace Re3ayaApp.Classes
{
    public static class Enums
    {
        /// <summary>
        /// Kind of device a push token belongs to (AspNetUserDevice.DeviceType).
        /// </summary>
        public enum DeviceTypes
        {
            Browser = 1
        }
    }
}

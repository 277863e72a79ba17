using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens the camera for the photo question with the given id.
    /// </summary>
    public class CameraArgs : INavigationArgs
    {
        public CameraArgs(string callerId)
        {
            CallerId = callerId;
        }

        public string CallerId { get; }
    }
}

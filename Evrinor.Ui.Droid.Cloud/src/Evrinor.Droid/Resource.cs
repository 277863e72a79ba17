namespace Evrinor.Droid
{
    /// <summary>
    /// The resources of the shared Evrinor Android library, which this app's resources hold.
    /// </summary>
    public class Resource : Evrinor.Ui.Droid.Cloud.Resource
    {
    }
}

/*
 * An empty IEvrinorService implementation with no state or behaviour of its own.
 */
namespace Evrinor.Core.Services
{
    public class IntroductionService : Interfaces.IEvrinorService
    {
	    public IntroductionService()
	    {
	    }
    }
}

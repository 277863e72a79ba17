using MvvmCross;

using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.Dormevio
{
	public class DormevioProfile : BaseProfile, IEvrinorProfile
	{
		public override void RegisterCustomerServiceImplementations()
		{
			// Registers DormevioLogic as a lazily created shared singleton for the customer logic
			// interface.
			Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, DormevioLogic>();
		}
	}
}

/*
 * Declares one builder that turns a DeliveryAddress into NotificationContent.
 */
using Evrinor.Core.Models;
using Evrinor.Core.Models.Notifications;

namespace Evrinor.Core.Interfaces
{
	public interface IEvrinorNotificationBuilder
	{
		NotificationContent GenerateNotificationContent(DeliveryAddress deliveryAddress);
	}
}

/*
 * The kinds of work an assignment can stand for.
 */
namespace Courier.Models
{
    public enum AssignmentType
    {
        Pickup,
        Delivery,
        Pause,
        Recharge,
        Scan,
        Service
    }
}

/*
 * Pairs a route state with an optional route overview to continue. The two-argument constructor
 * chains to the one-argument one to set State and then adds ContinueRoute, which otherwise stays
 * null.
 */
namespace Evrinor.Core.Models
{
    using System.Runtime.Serialization;

    [DataContract]
    public class UserState
    {
        [DataMember(Name = "State")]
        public RouteState State { get; set; }

        [DataMember(Name ="ContinueRoute")]
        public RouteOverview ContinueRoute { get; set; }

        public UserState(RouteState state)
        {
            this.State = state;
        }

        public UserState() { }

        public UserState(RouteState state, RouteOverview overview) : this(state)
        {
            ContinueRoute = overview;
        }
    }
}

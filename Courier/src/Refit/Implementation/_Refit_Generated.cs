/*
 * Implements the courier HTTP API interface by turning each method call into a Refit request. Each
 * public method packs its arguments into an object array in declaration order and asks the
 * injected IRequestBuilder for a function keyed by the interface method name and its exact
 * parameter types. It then invokes that function with the shared HttpClient and casts the returned
 * object to the interface's observable type. The explicit interface members forward to those
 * public methods, so calls through the interface or the concrete class reach the same code. A
 * marker attribute defined at the end is applied to both classes.
 */
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Diagnostics;
using global::System.Diagnostics.CodeAnalysis;
using global::System.Globalization;
using global::System.IO;
using global::System.Linq;
using global::System.Net;
using global::System.Net.Http;
using global::System.Net.Http.Headers;
using global::System.Reactive;
using global::System.Reactive.Linq;
using global::System.Reactive.Threading.Tasks;
using global::System.Reflection;
using global::System.Text;
using global::System.Threading;
using global::System.Threading.Tasks;
using global::Refit;


#nullable enable
#pragma warning restore CS0108
#pragma warning disable 8073,1591

#region EvriNor.Mobile.Core\Service\IEvrinorApi.cs
namespace Refit.Implementation
{
    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::CourierRefitInternalGenerated.Preserve]
    [Obfuscation(Exclude=true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static partial class Generated
    {
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [global::CourierRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude=true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        partial class CourierIEvrinorApi : global::Courier.IEvrinorApi
        {
            /// <summary>
            /// Supplies, per method name and parameter-type list, the function that builds and
            /// sends a request; every API method here goes through it, and the constructor stores
            /// it without any null check.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Every request function receives this same client, and it cannot be replaced after
            /// construction, so all calls on one instance share its base address, default headers
            /// and handler pipeline.
            /// </summary>
            public HttpClient Client { get; }

            /// <summary>
            /// Both dependencies are stored as given; nothing in this class disposes the
            /// HttpClient, so its lifetime stays with whoever created it.
            /// </summary>
            public CourierIEvrinorApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
        
            /// <inheritdoc />
            public IObservable<global::System.Collections.Generic.List<global::Courier.Dto.AvailableCompanyDto>> GetAvailableRoutes(string from, string to, CancellationToken cancellationToken)
            {
                
                // The element order must match both the Type array on the next line and the
                // interface signature: here index 0 is from, 1 is to and 2 is the token. The
                // CancellationToken travels as an ordinary array element, so it reaches the
                // request only through the builder's handling of that slot.
                var arguments = new object[] { from, to, cancellationToken };
                
                // The name alone cannot tell overloads apart, so the Type array has to list the
                // interface method's parameter types exactly and in order. The function is
                // requested again on every call; this class keeps no cache of it.
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.GetAvailableRoutes), new Type[] { typeof(string), typeof(string), typeof(CancellationToken) });

                // The function's result is typed object, so this cast throws InvalidCastException
                // if the builder returns anything other than an observable of this list type.
                // Whether the HTTP call starts now or on subscription depends on the returned
                // observable.
                return (IObservable<global::System.Collections.Generic.List<global::Courier.Dto.AvailableCompanyDto>>)func(Client, arguments);
            }

            /// <inheritdoc />
            public IObservable<global::Courier.Dto.TourWorkloadDto> GetRouteDetails(string routeId, string companyId, CancellationToken cancellationToken)
            {
                
                // Same layout as the routes query: routeId at index 0, companyId at 1, token at 2.
                var arguments = new object[] { routeId, companyId, cancellationToken };
                
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.GetRouteDetails), new Type[] { typeof(string), typeof(string), typeof(CancellationToken) });

                // Unlike the list call above, the observable element here is a single
                // TourWorkloadDto.
                return (IObservable<global::Courier.Dto.TourWorkloadDto>)func(Client, arguments);
            }

            /// <inheritdoc />
            public IObservable<global::System.Reactive.Unit?> StartRoute(string routeId, string companyId, global::Courier.Dto.CompletedAssignmentDto completedAssignmentDto, CancellationToken cancellationToken)
            {
                
                // The request body object sits between the two ids and the token, so its index is
                // 2 and the token moves to index 3.
                var arguments = new object[] { routeId, companyId, completedAssignmentDto, cancellationToken };
                
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.StartRoute), new Type[] { typeof(string), typeof(string), typeof(global::Courier.Dto.CompletedAssignmentDto), typeof(CancellationToken) });

                // Unit? carries no data, so a subscriber learns only whether the call completed or
                // failed.
                return (IObservable<global::System.Reactive.Unit?>)func(Client, arguments);
            }

            /// <inheritdoc />
            public IObservable<global::System.Reactive.Unit?> StopRoute(string routeId, string companyId, global::Courier.Dto.StopTourDto stopTourDto, CancellationToken cancellationToken)
            {
                
                // Mirrors StartRoute with a StopTourDto in slot 2; keeping the four-slot order is
                // what lets one Type array describe both.
                var arguments = new object[] { routeId, companyId, stopTourDto, cancellationToken };
                
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.StopRoute), new Type[] { typeof(string), typeof(string), typeof(global::Courier.Dto.StopTourDto), typeof(CancellationToken) });

                return (IObservable<global::System.Reactive.Unit?>)func(Client, arguments);
            }

            /// <inheritdoc />
            public IObservable<global::System.Reactive.Unit?> CompleteAssignments(string routeId, string companyId, global::System.Collections.Generic.List<global::Courier.Dto.CompletedStopDto> completedAssignmentDto, CancellationToken cancellationToken)
            {
                
                // Slot 2 holds a List of CompletedStopDto whatever the parameter name suggests;
                // the code, not the name, fixes its type.
                var arguments = new object[] { routeId, companyId, completedAssignmentDto, cancellationToken };
                
                // The Type entry must be the closed List of CompletedStopDto, matching the
                // interface parameter, not an open generic or an element type.
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.CompleteAssignments), new Type[] { typeof(string), typeof(string), typeof(global::System.Collections.Generic.List<global::Courier.Dto.CompletedStopDto>), typeof(CancellationToken) });

                return (IObservable<global::System.Reactive.Unit?>)func(Client, arguments);
            }

            /// <inheritdoc />
            public IObservable<global::System.Reactive.Unit?> ChangeAnswers(string routeId, string companyId, global::System.Collections.Generic.List<global::Courier.Dto.CompletedStopDto> completedStopDtos, CancellationToken cancellationToken)
            {
                
                // Same argument shape as CompleteAssignments; the two differ only in the method
                // name passed to the builder, which is what keeps their requests apart.
                var arguments = new object[] { routeId, companyId, completedStopDtos, cancellationToken };
                
                // Because the parameter types are identical to CompleteAssignments, nameof is the
                // only thing distinguishing this lookup.
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.ChangeAnswers), new Type[] { typeof(string), typeof(string), typeof(global::System.Collections.Generic.List<global::Courier.Dto.CompletedStopDto>), typeof(CancellationToken) });

                return (IObservable<global::System.Reactive.Unit?>)func(Client, arguments);
            }

            /// <inheritdoc />
            public IObservable<global::System.Reactive.Unit?> Arrive(string routeId, string companyId, global::System.Collections.Generic.List<global::Courier.Dto.ArrivalDto> completedStopDtos, CancellationToken cancellationToken)
            {
                
                // Slot 2 is a list of ArrivalDto, one entry per arrival being reported in this
                // single call.
                var arguments = new object[] { routeId, companyId, completedStopDtos, cancellationToken };
                
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.Arrive), new Type[] { typeof(string), typeof(string), typeof(global::System.Collections.Generic.List<global::Courier.Dto.ArrivalDto>), typeof(CancellationToken) });

                // One request carries the whole list, so the observable reports one completion or
                // failure for all entries together.
                return (IObservable<global::System.Reactive.Unit?>)func(Client, arguments);
            }

            /// <inheritdoc />
            public IObservable<global::System.Reactive.Unit?> SendCourierLocations(string routeId, string companyId, global::System.Collections.Generic.List<global::Courier.Dto.CapturedGeolocationDto> locations, CancellationToken cancellationToken)
            {
                
                // The captured locations go out as one list in slot 2, not one request per
                // location.
                var arguments = new object[] { routeId, companyId, locations, cancellationToken };
                
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.SendCourierLocations), new Type[] { typeof(string), typeof(string), typeof(global::System.Collections.Generic.List<global::Courier.Dto.CapturedGeolocationDto>), typeof(CancellationToken) });

                return (IObservable<global::System.Reactive.Unit?>)func(Client, arguments);
            }

            /// <inheritdoc />
            public IObservable<global::Courier.Dto.ResourceDto> SendFile(string companyId, global::Refit.ByteArrayPart resource, CancellationToken cancellationToken)
            {
                
                // This call has no routeId, so the array has three slots: companyId at 0, the
                // ByteArrayPart at 1 and the token at 2.
                var arguments = new object[] { companyId, resource, cancellationToken };
                
                // ByteArrayPart is Refit's wrapper for raw bytes sent as a part of multipart
                // content, so its Type entry is Refit's own type rather than byte[].
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.SendFile), new Type[] { typeof(string), typeof(global::Refit.ByteArrayPart), typeof(CancellationToken) });

                // Unlike the other uploads, this returns data: a ResourceDto describing what was
                // stored.
                return (IObservable<global::Courier.Dto.ResourceDto>)func(Client, arguments);
            }

            /// <inheritdoc />
            public IObservable<global::System.Reactive.Unit?> SendFeedback(string routeId, string companyId, global::Courier.Dto.FeedbackDto feedback, CancellationToken cancellationToken)
            {
                
                // The FeedbackDto sits in slot 2 between the ids and the token, as with the other
                // body-carrying route calls.
                var arguments = new object[] { routeId, companyId, feedback, cancellationToken };
                
                var func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::Courier.IEvrinorApi.SendFeedback), new Type[] { typeof(string), typeof(string), typeof(global::Courier.Dto.FeedbackDto), typeof(CancellationToken) });

                // As with the other Unit? calls, only completion or an error reaches the
                // subscriber.
                return (IObservable<global::System.Reactive.Unit?>)func(Client, arguments);
            }

            /// <inheritdoc />
            IObservable<global::System.Collections.Generic.List<global::Courier.Dto.AvailableCompanyDto>> global::Courier.IEvrinorApi.GetAvailableRoutes(string from, string to, CancellationToken cancellationToken)
            {
                // Each explicit member forwards with unchanged arguments to the public method
                // above, so any change to argument packing belongs in the public method, not here.
                return GetAvailableRoutes(from, to, cancellationToken);
            }

            /// <inheritdoc />
            IObservable<global::Courier.Dto.TourWorkloadDto> global::Courier.IEvrinorApi.GetRouteDetails(string routeId, string companyId, CancellationToken cancellationToken)
            {
                return GetRouteDetails(routeId, companyId, cancellationToken);
            }

            /// <inheritdoc />
            IObservable<global::System.Reactive.Unit?> global::Courier.IEvrinorApi.StartRoute(string routeId, string companyId, global::Courier.Dto.CompletedAssignmentDto completedAssignmentDto, CancellationToken cancellationToken)
            {
                // The body object is passed through as is; the interface call and the public call
                // yield the same request.
                return StartRoute(routeId, companyId, completedAssignmentDto, cancellationToken);
            }

            /// <inheritdoc />
            IObservable<global::System.Reactive.Unit?> global::Courier.IEvrinorApi.StopRoute(string routeId, string companyId, global::Courier.Dto.StopTourDto stopTourDto, CancellationToken cancellationToken)
            {
                return StopRoute(routeId, companyId, stopTourDto, cancellationToken);
            }

            /// <inheritdoc />
            IObservable<global::System.Reactive.Unit?> global::Courier.IEvrinorApi.CompleteAssignments(string routeId, string companyId, global::System.Collections.Generic.List<global::Courier.Dto.CompletedStopDto> completedAssignmentDto, CancellationToken cancellationToken)
            {
                return CompleteAssignments(routeId, companyId, completedAssignmentDto, cancellationToken);
            }

            /// <inheritdoc />
            IObservable<global::System.Reactive.Unit?> global::Courier.IEvrinorApi.ChangeAnswers(string routeId, string companyId, global::System.Collections.Generic.List<global::Courier.Dto.CompletedStopDto> completedStopDtos, CancellationToken cancellationToken)
            {
                return ChangeAnswers(routeId, companyId, completedStopDtos, cancellationToken);
            }

            /// <inheritdoc />
            IObservable<global::System.Reactive.Unit?> global::Courier.IEvrinorApi.Arrive(string routeId, string companyId, global::System.Collections.Generic.List<global::Courier.Dto.ArrivalDto> completedStopDtos, CancellationToken cancellationToken)
            {
                // Forwarding keeps the ArrivalDto list unchanged, so whatever the caller built is
                // what the public method packs.
                return Arrive(routeId, companyId, completedStopDtos, cancellationToken);
            }

            /// <inheritdoc />
            IObservable<global::System.Reactive.Unit?> global::Courier.IEvrinorApi.SendCourierLocations(string routeId, string companyId, global::System.Collections.Generic.List<global::Courier.Dto.CapturedGeolocationDto> locations, CancellationToken cancellationToken)
            {
                return SendCourierLocations(routeId, companyId, locations, cancellationToken);
            }

            /// <inheritdoc />
            IObservable<global::Courier.Dto.ResourceDto> global::Courier.IEvrinorApi.SendFile(string companyId, global::Refit.ByteArrayPart resource, CancellationToken cancellationToken)
            {
                // Forwards the three-argument upload; SendFile is the only method here without a
                // routeId.
                return SendFile(companyId, resource, cancellationToken);
            }

            /// <inheritdoc />
            IObservable<global::System.Reactive.Unit?> global::Courier.IEvrinorApi.SendFeedback(string routeId, string companyId, global::Courier.Dto.FeedbackDto feedback, CancellationToken cancellationToken)
            {
                return SendFeedback(routeId, companyId, feedback, cancellationToken);
            }

        }
    }
}
#endregion

#pragma warning restore 1591

namespace CourierRefitInternalGenerated
{
    // A marker attribute applied to both classes above. Its AttributeUsage covers classes,
    // constructors, delegates, enums, events, fields, interfaces, methods, properties and structs,
    // but not parameters, return values, modules or assemblies.
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    #pragma warning disable CS8019
    internal sealed class PreserveAttribute : System.Attribute
    {
        #pragma warning restore CS8019
        /// <summary>
        /// Public fields can be set as named arguments, for example [Preserve(AllMembers = true)];
        /// the uses above set no fields, so both keep the default false.
        /// </summary>
        public bool AllMembers;
        /// <summary>
        /// Another named-argument flag, false unless an attribute use sets it; no code shown here
        /// reads it.
        /// </summary>
        public bool Conditional;
    }
}

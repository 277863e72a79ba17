/*
 * Request bodies for the REST calls; each maps its properties to lower-case JSON names with
 * JsonProperty and takes its values through its constructor. DeliveredState stamps the delivery as
 * milliseconds since the Unix epoch and copies an optional GeoLocation into a GeoLocationDelivered
 * that holds only latitude and longitude.
 */
using Newtonsoft.Json;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Utils;
using System;
using System.Collections.Generic;
using Evrinor.Service.Refit.RestObjects;

namespace Evrinor.Service.Refit
{
   /// <summary>
   /// Serialized as a single "username" field; the private setter fixes the name at construction.
   /// </summary>
   public class User
   {
      public User(string userName)
      {
         UserName = userName;
      }

      [JsonProperty(PropertyName = "username")]
      public string UserName { get; private set; }
   }

   public class DeliveredState
   {
      /// <summary>
      /// With no deliveredDateTime, DateTime.Now is converted, so the stamp records when this
      /// object was built. The extensions list is stored as the same reference that was passed in.
      /// </summary>
      public DeliveredState(bool delivered, DateTime? deliveredDateTime = null, IList<LegExtension> extensions = null, GeoLocation deliveryLocation = null)
      {
         Delivered = delivered;
         LegExtensions = extensions;

         // A null location leaves DeliveryLocation null; through the serializer set up in
         // BaseRestService, which ignores nulls, "geocoordinates" is then left out of the JSON, as
         // is a null "legExtensions".
         if (deliveryLocation != null)
         {
            DeliveryLocation = new GeoLocationDelivered(deliveryLocation);
         }

         ClientDeliveredAsEpochInMs = deliveredDateTime == null ?
            Utils.ConvertToUnixTimeInMillisecondsUtc(DateTime.Now) :
            Utils.ConvertToUnixTimeInMillisecondsUtc(deliveredDateTime.Value);
      }

      [JsonProperty(PropertyName = "delivered")]
      public bool Delivered { get; private set; }

      [JsonProperty(PropertyName = "clientMoment")]
      public long ClientDeliveredAsEpochInMs { get; private set; }

      [JsonProperty(PropertyName = "legExtensions")]
      public IList<LegExtension> LegExtensions { get; private set; }

      [JsonProperty(PropertyName = "geocoordinates")]
      public GeoLocationDelivered DeliveryLocation { get; private set; }
   }

   public class GeoLocationDelivered
   {
      public GeoLocationDelivered(GeoLocation deliveryLocation = null)
      {
         // Without a location both coordinates stay 0. Unlike the other request types its setters
         // are public, so they can also be filled after construction.
         if (deliveryLocation != null)
         {
            Latitude = deliveryLocation.Latitude;
            Longitude = deliveryLocation.Longitude;
         }
      }

      [JsonProperty(PropertyName = "latitude")]
      public double Latitude { get; set; }

      [JsonProperty(PropertyName = "longitude")]
      public double Longitude { get; set; }
   }

   /// <summary>
   /// Serialized as address, latitude and longitude, all three fixed by the constructor.
   /// </summary>
   public class RelocationRequest
   {
      public RelocationRequest(string address, double latitude, double longitude)
      {
         Address = address;
         Latitude = latitude;
         Longitude = longitude;
      }

      [JsonProperty(PropertyName = "address")]
      public string Address { get; private set; }

      [JsonProperty(PropertyName = "latitude")]
      public double Latitude { get; private set; }

      [JsonProperty(PropertyName = "longitude")]
      public double Longitude { get; private set; }
   }
}

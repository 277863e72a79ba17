/*
 * Turns a DeliveryType into translated text, looked up under fixed keys in the "EnumTranslations"
 * text source. Any value that is not a DeliveryType gives the literal "Onbekend".
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.Localization;
using Evrinor.Core.Models;

namespace Evrinor.Core.Converters {
    public class EnumDisplayNameValueConverter : MvxValueConverter
    {
        private MvxLanguageBinder _enumTranslationTextSource;

        /// <summary>
        /// The binder is created on first use and reused afterwards, scoped by the shared general
        /// namespace.
        /// </summary>
        public IMvxLanguageBinder EnumTranslationTextSource => _enumTranslationTextSource ?? (_enumTranslationTextSource = new MvxLanguageBinder(Constants.GeneralNamespace, "EnumTranslations"));

        private static string DELIVERY_TYPE_DELIVERY = "DeliveryType_Delivery";
        private static string DELIVERY_TYPE_PICKUP = "DeliveryType_PickUp";

        public override object Convert(object value,
        Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DeliveryType)
             {
                 return GetDeliveryTypeName((DeliveryType)value, EnumTranslationTextSource);
             }

             return "Onbekend";
        }

        /// <summary>
        /// Public and static, so callers can translate with their own binder. Delivery and Pickup
        /// map to their own keys.
        /// </summary>
        public static string GetDeliveryTypeName(DeliveryType value, IMvxLanguageBinder enumTranslator)
        {
            switch (value)
            {
                case DeliveryType.Delivery: return enumTranslator.GetText(DELIVERY_TYPE_DELIVERY);
                case DeliveryType.Pickup: return enumTranslator.GetText(DELIVERY_TYPE_PICKUP);
                // Any other DeliveryType value gives an empty string, unlike the "Onbekend"
                // fallback for non-enum input.
                default: return string.Empty;
            }
        }
    }
}

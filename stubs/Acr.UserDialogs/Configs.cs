// Stand-in for Acr.UserDialogs' ConfirmConfig, PromptConfig, PromptResult, InputType and ToastConfig.
using System;

namespace Acr.UserDialogs
{
    /// <summary>
    /// The library's ConfirmConfig also has members such as UseYesNo that are missing here.
    /// </summary>
    public class ConfirmConfig
    {
        public static string DefaultYes { get; set; } = "Yes";
        public static string DefaultNo { get; set; } = "No";
        public static string DefaultOkText { get; set; } = "Ok";
        public static string DefaultCancelText { get; set; } = "Cancel";

        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = DefaultOkText;
        public string CancelText { get; set; } = DefaultCancelText;
        public Action<bool> OnAction { get; set; }
    }

    /// <summary>
    /// Only Default exists here, whereas the library's InputType also has values such as Email,
    /// Number, Password and Phone.
    /// </summary>
    public enum InputType
    {
        Default
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Text { get; set; }
        public InputType InputType { get; set; } = InputType.Default;
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string value)
        {
            Ok = ok;
            Value = value;
        }

        public bool Ok { get; }
        public string Value { get; }
    }

    public class ToastConfig
    {
        public static TimeSpan DefaultDuration { get; set; } = TimeSpan.FromSeconds(2.5);

        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public TimeSpan Duration { get; set; } = DefaultDuration;

        public ToastConfig SetDuration(int millis)
        {
            Duration = TimeSpan.FromMilliseconds(millis);
            return this;
        }
    }
}

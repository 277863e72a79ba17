// Stand-in for Acr.UserDialogs' UserDialogs entry point. No dialog is drawn: what would be shown
// goes to Log; a confirm is answered yes and a prompt OK with its preset text, by ConfirmAnswer and
// PromptAnswer (no test or host command replaces them).
using System;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }

        /// <summary>
        /// Takes the Android context or activity of the original; this stand-in does not use it.
        /// </summary>
        public static void Init(object context)
        {
            Instance = new UserDialogsImpl();
        }

        /// <summary>
        /// Receives one line per dialog, toast or progress change.
        /// </summary>
        public static Action<string> Log { get; set; } = Console.WriteLine;

        /// <summary>
        /// The answer given to a confirm: by default the confirming one.
        /// </summary>
        public static Func<ConfirmConfig, bool> ConfirmAnswer { get; set; } = config => true;

        /// <summary>
        /// The answer given to a prompt: by default OK with the prompt's preset text.
        /// </summary>
        public static Func<PromptConfig, PromptResult> PromptAnswer { get; set; } =
            config => new PromptResult(true, config.Text ?? string.Empty);
    }
}

namespace EvriNor.Mobile.Core.Models
{
    /// <summary>
    /// A dialog for the user: one button to acknowledge, or a positive and a negative button to
    /// answer. The answer is true for the positive button.
    /// </summary>
    public class Alert
    {
        public Alert(string title, string message, string buttonTitle, bool cancelable = false)
            : this(title, message, buttonTitle, null, cancelable)
        {
        }

        public Alert(string title, string message, string positiveButtonTitle, string negativeButtonTitle, bool cancelable = false)
        {
            Title = title;
            Message = message;
            PositiveButtonTitle = positiveButtonTitle;
            NegativeButtonTitle = negativeButtonTitle;
            Cancelable = cancelable;
        }

        public string Title { get; }

        public string Message { get; }

        public string PositiveButtonTitle { get; }

        /// <summary>
        /// Null for a dialog with a single button.
        /// </summary>
        public string NegativeButtonTitle { get; }

        /// <summary>
        /// Whether the user may dismiss the dialog without pressing a button, which answers false.
        /// </summary>
        public bool Cancelable { get; }
    }
}

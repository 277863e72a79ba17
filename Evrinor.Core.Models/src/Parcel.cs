/*
 * A parcel in a delivery stop that also serves as a bindable item for MvvmCross views. Only some
 * members take part in data-contract serialization; the survey, answers, units, placeholder and
 * selection state do not. Setting HasBeenSelected or Survey raises property-changed notifications.
 * The other computed flags are recomputed on every read and raise no notification of their own.
 */
namespace Evrinor.Core.Models
{
    using QualaDor.Reporter.Lib.Core.Domain;
    using MvvmCross.ViewModels;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class Parcel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for HasBeenSelected, kept so that the setter can raise a change
        /// notification.
        /// </summary>
        private bool _hasBeenSelected;

        private Questionary _survey;

        #region Properties

        public bool HasBeenSelected
        {
            get => _hasBeenSelected;
            set
            {
                _hasBeenSelected = value;
                // Raises the notification on every assignment, even when the value does not
                // change.
                RaisePropertyChanged(() => HasBeenSelected);
            }
        }
        /// <summary>
        /// A parcel is selectable only once a survey is attached.
        /// </summary>
        public bool CanBeSelected => Survey != null;
        [DataMember(Name = "ParcelId")]
        public string ParcelId { get; set; }

        [DataMember(Name = "Constraints")]
        public List<Constraint> Constraints { get; set; } = new List<Constraint>();

        [DataMember(Name = "Remark")]
        public string Remark { get; set; }

        public string RemarkPlaceholder { get; set; }

        /// <summary>
        /// Shows the placeholder when the remark is null, empty or whitespace, and the remark
        /// itself otherwise.
        /// </summary>
        public string RemarkWithStub => string.IsNullOrWhiteSpace(Remark) ? RemarkPlaceholder : Remark;

        /// <summary>
        /// Evaluates as "has remark OR (no unformatted address shown AND no shelf text)", because
        /// &amp;&amp; binds tighter than ||. For example, with no remark and a shelf value the
        /// result is false. With no remark, no shown address and no shelf it is true.
        /// </summary>
        public bool ShowRemarkWithStub => !string.IsNullOrWhiteSpace(Remark) || !ShowUnformattedAddress && !HasShelfInstructions;

        public Questionary Survey
        {
            get => _survey;
            set
            {
                // CanBeSelected depends on Survey, so both notifications are raised after the
                // field is set.
                _survey = value; 
                RaisePropertyChanged(() => Survey);
                RaisePropertyChanged(() => CanBeSelected);
            }
        }

        public SurveyAnswers SurveyAnswers { get; set; }

        [DataMember(Name = "UnformattedAddress")]
        public string UnformattedAddress { get; set; }

        public bool UnformattedAddressEnabled { get; set; }

        public bool ShowUnformattedAddress => UnformattedAddressEnabled && !string.IsNullOrWhiteSpace(UnformattedAddress);

        /// <summary>
        /// True only when answers exist, their dictionary is non-null and it holds at least one
        /// entry.
        /// </summary>
        public bool SurveyHasBeenCompleted => SurveyAnswers?.Extension != null && SurveyAnswers.Extension.Count > 0;
        
        [DataMember(Name = "Payment")]
        public string Payment { get; set; }

        public bool HasPayment => !string.IsNullOrWhiteSpace(Payment);

        [DataMember(Name = "Shelf")]
        public string Shelf { get; set; }

        public bool HasShelfInstructions => !string.IsNullOrWhiteSpace(Shelf);

        [DataMember(Name = "NumberInGroup")]
        public int NumberInGroup { get; set; }

        [DataMember(Name = "TotalInGroup")]
        public int TotalInGroup { get; set; }

        [DataMember(Name = "DeliveryType")]
        public DeliveryType DeliveryType { get; set; }

        /// <summary>
        /// Not serialized. It is null after the parameterless constructor, and an empty list when a
        /// list is not supplied to the other constructors.
        /// </summary>
        public List<Unit> Units { get; set; }
        [DataMember]
        public System.TimeSpan? DrivingTime { get; set; }
        [DataMember]
        public System.TimeSpan? ServiceDuration { get; set; }
        #endregion Properties

        #region Constructors

        public Parcel()
        { }

        /// <summary>
        /// Chains to the parameterless constructor, so Constraints keeps its empty-list initializer
        /// unless the longer overload replaces it.
        /// </summary>
        public Parcel(string parcelId, string unformattedAddress, List<Unit> units = null) :this()
        {
            this.ParcelId = parcelId;
            this.UnformattedAddress = unformattedAddress;
            // Replaces a null units argument with an empty list, so later code can enumerate it.
            this.Units = units ?? new List<Unit>();
        }

        /// <summary>
        /// Chains to the three-argument constructor for the id, address and units, then sets the
        /// remaining fields. The unformatted address is shown by default.
        /// </summary>
        public Parcel(string parcelId, string unformattedAddress, string remark, List<Constraint> constraints, List<Unit> units = null, string remarkPlaceholder = null, bool unformattedAddressEnabled = true):
            this(parcelId,unformattedAddress, units)
        {
            Remark = remark;
            // A null list becomes empty, which keeps DeliveryAddress's SelectMany over Constraints
            // from throwing.
            Constraints = constraints ?? new List<Constraint>();
            RemarkPlaceholder = remarkPlaceholder;
            this.UnformattedAddressEnabled = unformattedAddressEnabled;
        }

        #endregion Constructors
    }
}

/*
 * Checks how conditions evaluate against one fixed answer context. Each entry in the theory data
 * goes through InputConditionChecker and is compared with its expected outcome. List conditions
 * are tested through NextPageResolver, which picks a page's next id. Both tests read answers by
 * input id from the shared Context dictionary.
 */
using System;
using System.Collections.Generic;
using Survey.Models.Advanced.Condition.Input;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Models.Basic;
using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Factory;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Condition.Input.Drawing;
using Survey.Models.Basic.Condition.Input.Interfaces;
using Survey.Models.Basic.Condition.Input.Text;
using Survey.Models.Basic.Condition.List;
using Survey.Services;
using Survey.Services.Checker;
using Xunit;

namespace Survey.Tests
{
    public class ConditionTests
    {
        /// <summary>
        /// Stored at UTC. The date-time case compares it with the same instant shown at +02:00 and
        /// expects equality, so the comparison is expected to be on the instant, not the clock
        /// reading.
        /// </summary>
        private static readonly DateTimeOffset Noon = new(2024, 5, 1, 12, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// Keys are input ids. "limit" is read only through the reference condition. "drawing" is
        /// present but null, which the NotPresent case expects to hold.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, object> Context = new Dictionary<string, object>
        {
            ["remark"] = "parcel damaged",
            ["weight"] = 5.0,
            ["limit"] = 3.0,
            ["delivered"] = Noon,
            ["waited"] = TimeSpan.FromMinutes(30),
            ["signed"] = true,
            ["barcode"] = "JVGL123",
            ["barcodes"] = new[] { new MultipleBarcodeOption("A", MultipleBarcodeOptionType.Scanned) },
            ["drawing"] = null
        };

        /// <summary>
        /// Builds options of type Web, while the context holds "A" as Scanned. Because the Contains
        /// case still expects true, matching is expected to go by id and not by option type.
        /// </summary>
        private static Constant<IReadOnlyCollection<MultipleBarcodeOption>> Barcodes(params string[] ids) =>
            new(Array.ConvertAll(ids, id => new MultipleBarcodeOption(id, MultipleBarcodeOptionType.Web)));

        /// <summary>
        /// Worked cases: weight 5 is not Greater than 5, but is Greater than the referenced limit
        /// 3. A wait of 30 minutes is not Less than 30. "parcel damaged" read through the "remark"
        /// reference is not equal to "JVGL123". NotContains {A, B} expects true although A is
        /// present, because B is missing.
        /// </summary>
        public static TheoryData<IInputCondition, bool> Conditions => new()
        {
            { ConstantConditionFactory.CreateTextCondition("remark", TextOperator.Contains, "damaged"), true },
            { ConstantConditionFactory.CreateTextCondition("remark", TextOperator.Contained, "damaged"), false },
            { ConstantConditionFactory.CreateNumberCondition("weight", ComparableOperator.Greater, 5), false },
            { ReferenceConditionFactory.CreateNumberCondition("weight", ComparableOperator.Greater, "limit"), true },
            { ConstantConditionFactory.CreateDateTimeCondition("delivered", ComparableOperator.Equal, Noon.ToOffset(TimeSpan.FromHours(2))), true },
            { ConstantConditionFactory.CreateDurationCondition("waited", ComparableOperator.Less, TimeSpan.FromMinutes(30)), false },
            { ConstantConditionFactory.CreateBooleanCondition("signed", BinaryOperator.Equal, true), true },
            { new BarcodeCondition("barcode", BinaryOperator.Equal, new Constant<string>("JVGL123")), true },
            { new BarcodeCondition("barcode", BinaryOperator.Equal, new InputReference("remark")), false },
            { new MultipleBarcodeCondition("barcodes", ContainmentOperator.Contains, Barcodes("A")), true },
            { new MultipleBarcodeCondition("barcodes", ContainmentOperator.NotContains, Barcodes("A", "B")), true },
            { new DrawingCondition("drawing", DrawingOperator.NotPresent), true }
        };

        [Theory]
        [MemberData(nameof(Conditions))]
        public void Conditions_are_checked_against_the_answers(IInputCondition condition, bool holds)
        {
            // A new checker for each case means no state carries over between cases.
            Assert.Equal(holds, new InputConditionChecker().Check(condition, Context));
        }

        [Theory]
        [InlineData(ListOperator.All, "default")]
        [InlineData(ListOperator.Any, "target")]
        public void List_conditions_combine_their_children(ListOperator listOperator, string next)
        {
            // The first child holds because signed is true. The second is an Any list with no
            // children. All is expected to give "default" and Any to give "target", so the empty
            // Any list must count as false.
            var conditions = new ICondition[]
            {
                ConstantConditionFactory.CreateBooleanCondition("signed", BinaryOperator.Equal, true),
                new ListCondition(ListOperator.Any, new ICondition[0])
            };
            // No components. The single decision leads to "target", and "default" is taken when it
            // fails.
            var page = new Page("p", "p", new Component[0], null,
                new[] { new NavigationDecision(new ListCondition(listOperator, conditions), "target") }, "default");

            Assert.Equal(next, new NextPageResolver().ResolveNextPage(page, Context));
        }
    }
}

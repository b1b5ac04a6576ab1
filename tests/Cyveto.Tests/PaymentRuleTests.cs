/*
 * Checks the rules behind the Direct Debit declaration page and the next payment wording, called
 * directly on hand-built requests and customer details. Request builds a plan, a quote and a
 * schedule that agree with one another. Each test then flips one input and checks which parts of
 * the page are shown. The wording test builds MyBillsPaymentsViewModel from the details and reads
 * its two texts.
 */
using System;
using System.Collections.Generic;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using MobileApp.Shared.ViewModels;
using Xunit;

namespace Cyveto.Tests
{
    /// <summary>
    /// The rules CYV-13 (the direct debit declaration) and CYV-10 (the next payment wording) rest on.
    /// </summary>
    public class PaymentRuleTests
    {
        public PaymentRuleTests() => TestApp.Start();

        /// <summary>
        /// The instalment count goes into the plan, the quote and the request alike. The amount due
        /// goes to the schedule, and the quote's first date is today.
        /// </summary>
        static InstalmentsRequest Request(PlanType type, AvailablePlanPaymentType payment, Frequency frequency,
            decimal due, decimal first, decimal next, int instalments = 10, int remaining = 6) => new InstalmentsRequest
            {
                Plan = new AvailablePaymentPlan { Type = type, Payment = payment, Frequency = frequency, Instalments = instalments, InstalmentsRemaining = remaining },
                Details = new PaymentPlanQuote { FirstAmount = first, NextAmount = next, Instalments = instalments, FirstDate = DateTime.Today },
                Schedule = new Schedule { TotalAmountDue = due },
                Instalments = instalments
            };

        /// <summary>
        /// Rows: due 100 with first 50 is shown even with next 0. Due 0 with first 50 and next 25
        /// is shown. Due 0 with next 0 is not shown, and due 100 with first 0 is not shown either,
        /// so a first amount above zero is always needed.
        /// </summary>
        [Theory]
        [InlineData(100, 50, 0, true)]
        [InlineData(0, 50, 25, true)]
        [InlineData(0, 50, 0, false)]
        [InlineData(100, 0, 25, false)]
        public void Payment_summary_needs_an_amount_due_or_two_positive_amounts(decimal due, decimal first, decimal next, bool shown)
        {
            var request = Request(PlanType.Planned, AvailablePlanPaymentType.BankAccount, Frequency.Monthly, due, first, next);

            Assert.Equal(shown, SetupDirectDebitDeclarationLogic.ShouldShowPaymentSummary(request.Schedule, request.Details, request.Plan));
        }

        /// <summary>
        /// With 6 of 10 instalments left the year has started, so the part-year count shows. With
        /// 10 of 10 left it has not started. A due of -20 means the account is in credit, which
        /// hides it too.
        /// </summary>
        [Theory]
        [InlineData(6, 100, true)]
        [InlineData(10, 100, false)]
        [InlineData(6, -20, false)]
        public void Part_year_instalments_show_only_for_a_started_year_not_in_credit(int remaining, decimal due, bool shown)
        {
            var request = Request(PlanType.Planned, AvailablePlanPaymentType.BankAccount, Frequency.Monthly, due, 20m, 20m, 10, remaining);

            Assert.Equal(shown, SetupDirectDebitDeclarationLogic.ShouldShowInstalmentsThisYear(request));
        }

        [Fact]
        public void In_credit_a_planned_payment_gets_the_credit_message_and_no_first_amount()
        {
            // A negative amount due puts the account in credit. The page must then show the credit
            // and zero balance messages and no first amount.
            var request = Request(PlanType.Planned, AvailablePlanPaymentType.BankAccount, Frequency.Monthly, -30m, 0m, 10m);

            Assert.True(SetupDirectDebitDeclarationLogic.ShouldShowCreditMessage(request));
            Assert.False(SetupDirectDebitDeclarationLogic.ShouldShowInstalmentPlanFirstAmount(request));
            Assert.True(SetupDirectDebitDeclarationLogic.ShouldShowZeroBalanceMessage(request));
        }

        /// <summary>
        /// Counts per full plan year: weekly 45, fortnightly 23, quarterly 4, monthly 10. Each is
        /// read through the Instalments extension on the frequency.
        /// </summary>
        [Theory]
        [InlineData(Frequency.Weekly, 45)]
        [InlineData(Frequency.Fortnightly, 23)]
        [InlineData(Frequency.Quarterly, 4)]
        [InlineData(Frequency.Monthly, 10)]
        public void A_full_plan_year_has_a_count_of_instalments_per_frequency(Frequency frequency, int count)
        {
            Assert.Equal(count, frequency.Instalments(Request(PlanType.Planned, AvailablePlanPaymentType.BankAccount, frequency, 1, 1, 1)));
        }

        /// <summary>
        /// With 12.50 overdue the arrears text wins even though Direct Debit is on, and the date
        /// reads "no payments yet". With nothing overdue the Direct Debit text appears with the
        /// next payment date written as 01 March 2030.
        /// </summary>
        [Theory]
        [InlineData(12.5, true, 30, "Your account is currently in arrears by £12.50 and your most recent payment was on", "no payments yet")]
        [InlineData(0, true, 30, "Your next Direct Debit of £30.00 will leave your account by", "01 March 2030")]
        public void Next_payment_wording_puts_arrears_before_direct_debit(decimal overdue, bool directDebit, decimal nextDue, string text, string date)
        {
            var details = new CustomerDetails
            {
                ReferenceNumber = "12345678",
                Schedules = new List<Schedule> { new Schedule { Id = 1, OverdueAmount = overdue, IsDirectDebit = directDebit, NextDueAmount = nextDue, NextPayment = new DateTime(2030, 3, 1) } }
            };

            var viewModel = new MyBillsPaymentsViewModel(details);

            Assert.Equal(text, viewModel.NextPaymentText);
            Assert.Equal(date, viewModel.NextPaymentDate);
        }
    }
}

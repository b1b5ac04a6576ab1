/*
 * Static rules that decide which parts of a payment-plan declaration to show, from a schedule, a
 * quote and the chosen plan, plus extension helpers for display text and instalment counts. Most
 * rules take an IInstalmentsRequest and read its Plan, Details and Schedule.
 * ShouldShowFirstTakenOn reuses ShouldShowPaymentSummary, and both instalment-year rules depend on
 * Frequency.Instalments, so a change to either helper shifts several results.
 */
using System;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace MobileApp.Shared.ViewModels
{
	public static class SetupDirectDebitDeclarationLogic
	{
		public static bool ShouldShowPaymentSummary(Schedule schedule, PaymentPlanQuote details, AvailablePaymentPlan plan)
		{
			// && binds tighter than ||, so this is true when both the amount due and the first
			// amount are positive, or when the payment is card, cheque or bank account with
			// positive first and next amounts. Example: TotalAmountDue 0 with a card plan quoting
			// 50 then 40 still returns true.
			return !(schedule.TotalAmountDue <= 0 || details.FirstAmount <= 0)
			       || (plan.Payment == AvailablePlanPaymentType.Card
			       || plan.Payment == AvailablePlanPaymentType.Cheque
			       || plan.Payment == AvailablePlanPaymentType.BankAccount)
			       && details.FirstAmount > 0 && details.NextAmount > 0;
		}

		public static bool ShouldShowChangeSummary(IInstalmentsRequest request)
		{
			return true;
		}

		public static bool ShouldShowPlanInstalments(IInstalmentsRequest request)
		{
			return request.Plan.Type == PlanType.Planned;
		}

		public static bool ShouldShowInstalmentsThisYear(IInstalmentsRequest request)
		{
			// Returns false when the remaining instalments equal the frequency's full count, e.g.
			// quarterly with 4 remaining, or when a planned plan has a zero first amount.
			if (request.Plan.InstalmentsRemaining == request.Plan.Frequency.Instalments(request)) return false;
			if (request.Details.FirstAmount == 0.00M && request.Plan.Type == PlanType.Planned) return false;
			return request.Plan.Type == PlanType.Planned &&
			       request.Plan.Frequency != Frequency.Daily &&
			       request.Plan.Frequency != Frequency.Annually &&
			       !(request.Schedule.IsInCredit) &&
			       !(request.Plan.Instalments == request.Plan.InstalmentsRemaining);
		}

		public static bool ShouldShowInstalmentsNextYear(IInstalmentsRequest request)
		{
			if (request.Plan.InstalmentsRemaining == request.Plan.Frequency.Instalments(request)) return false;
			if (request.Details.FirstAmount == 0.00M && request.Plan.Type == PlanType.Planned) return false;

			// The guards repeat those in ShouldShowInstalmentsThisYear, so the result always
			// equals that method's result.
			return ShouldShowInstalmentsThisYear(request);
		}

		public static bool ShouldShowInstalmentPlanFirstAmount(IInstalmentsRequest request)
		{
			// Half-yearly bank-account plans are hidden when in credit, or when they are immediate
			// with a zero first amount. Otherwise immediate plans always show this, and planned
			// ones need a positive first amount and either no credit or an amount overdue today.
			if (request.Plan.Frequency == Frequency.HalfYearly &&
			    request.Plan.Payment == AvailablePlanPaymentType.BankAccount &&
			    request.Schedule.IsInCredit) return false;

			if (request.Plan.Frequency == Frequency.HalfYearly &&
			    request.Plan.Payment == AvailablePlanPaymentType.BankAccount &&
			    request.Plan.Type == PlanType.Immediate &&
			    (request.Details.FirstAmount == 0.00M)) return false;

			return (request.Plan.Type == PlanType.Immediate) ||
			       (request.Plan.Type == PlanType.Planned && request.Details.FirstAmount > 0.00M && (!request.Schedule.IsInCredit || (request.Schedule.IsInCredit && request.Schedule.OverDueAmountIncludingToday > 0.00M)));
		}

		public static bool ShouldShowInstalmentPlanSubsequentAmounts(IInstalmentsRequest request)
		{
			// Example: 3 plan instalments with a first amount of 20 and a next amount of 0 gives
			// false, because both amounts must be positive.
			return (request.Plan.Instalments > 1 || request.Details.Instalments > 1) && (request.Details.FirstAmount > 0 && request.Details.NextAmount > 0);
		}

		public static bool ShouldShowCreditMessage(IInstalmentsRequest request)
		{
			return (request.Schedule.IsInCredit && request.Plan.Type == PlanType.Planned) ||
			       (request.Schedule.IsInCredit && request.Plan.Type == PlanType.Immediate &&
			        request.Plan.Payment == AvailablePlanPaymentType.BankAccount && request.Plan.Frequency == Frequency.HalfYearly);
		}

		public static bool ShouldShowZeroBalanceMessage(IInstalmentsRequest request)
		{
			// Example: a planned plan quoting a first amount of 0 shows this message, and the same
			// zero hides ShouldShowFirstDueBy and both instalment-year sections.
			return (request.Details.FirstAmount == 0.00M && request.Plan.Type == PlanType.Planned) ||
			       (request.Plan.Frequency == Frequency.HalfYearly && request.Plan.Payment == AvailablePlanPaymentType.BankAccount &&
			        request.Plan.Type == PlanType.Immediate && request.Details.FirstAmount == 0.00M);
		}

		public static bool ShouldShowFirstDueBy(IInstalmentsRequest request)
		{
			if (request.Details.FirstAmount == 0.00M && request.Plan.Type == PlanType.Planned) return false;

			// Cheque shows for planned plans not in credit and for immediate plans regardless of
			// credit. The middle clause admits every type other than bank account or cheque for
			// planned plans not in credit.
			return ((request.Plan.Type == PlanType.Planned && !request.Schedule.IsInCredit && request.Plan.Payment == AvailablePlanPaymentType.Cheque) ||
			        (request.Plan.Payment != AvailablePlanPaymentType.BankAccount && !request.Schedule.IsInCredit && request.Plan.Payment != AvailablePlanPaymentType.Cheque && request.Plan.Type == PlanType.Planned) ||
			        (request.Plan.Type == PlanType.Immediate && request.Plan.Payment == AvailablePlanPaymentType.Cheque));
		}

		public static bool ShouldShowFirstTakenOn(IInstalmentsRequest request)
		{
			return request.Plan.Payment == AvailablePlanPaymentType.BankAccount &&
			       ShouldShowPaymentSummary(request.Schedule, request.Details, request.Plan);
		}

		public static bool ShouldShowAnualPaymentMessage(IInstalmentsRequest request)
		{
			return false;
		}

		public static bool HasSingleInstalment(PaymentPlanQuote details, AvailablePaymentPlan plan)
		{
			return (plan.Payment == AvailablePlanPaymentType.Card ||
			        plan.Payment == AvailablePlanPaymentType.Cheque ||
			        plan.Payment == AvailablePlanPaymentType.BankAccount) &&
			       plan.Instalments == 1 && details.FirstAmount > 0M;
		}

		/// <summary>
		/// Only HalfYearly needs special text; every other value is its enum name in lower case,
		/// e.g. Monthly gives "monthly".
		/// </summary>
		public static string ToDisplayValue(this Frequency frequency)
		{
			if (frequency == Frequency.HalfYearly) return "half-yearly";
			return frequency.ToString().ToLower();
		}

		public static int Instalments(this Frequency frequency, IInstalmentsRequest request)
		{
			// Each frequency has a fixed count except Monthly, which takes the request's own
			// instalment count. Unknown gives 0, and a value outside the listed cases throws.
			switch (frequency)
			{
				case Frequency.Annually:
				case Frequency.Daily:
					return 1;
				case Frequency.Fortnightly:
					return 23;
				case Frequency.HalfYearly:
					return 2;
				case Frequency.Monthly:
					return request.Instalments;
				case Frequency.Quarterly:
					return 4;
				case Frequency.Weekly:
					return 45;
				case Frequency.Unknown:
					return 0;
				default:
					throw new NotImplementedException("FrequencyExtensions.Installments");
			}
		}

		public static string ToDisplayString(this AvailablePlanPaymentType type)
		{
			// Unlisted types fall back to their enum name.
			switch (type)
			{
				case AvailablePlanPaymentType.Card:
					return "Payment Card";
				case AvailablePlanPaymentType.BankAccount:
					return "Direct Debit";
				case AvailablePlanPaymentType.Cheque:
					return "Giro";
				default:
					return type.ToString();
			}
		}
	}
}

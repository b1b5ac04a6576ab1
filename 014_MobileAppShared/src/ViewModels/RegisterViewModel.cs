/*
 * Holds the registration form's fields and decides whether the form is complete enough to submit.
 * Reading IsModelValid re-evaluates the fields every time, and its setter raises a change
 * notification for the bound view.
 */
using System;
using System.Net.Http;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using Newtonsoft.Json;

namespace MobileApp.Shared.ViewModels
{
	public class RegisterViewModel : BaseViewModel
	{
		bool isModelValid;

		public bool IsModelValid
		{
			get
			{
				EvaluateIsModelValid();
				return isModelValid;
			}
			set
			{
				isModelValid = value;
				OnPropertyChanged(nameof(IsModelValid));
			}
		}
		public string CustomerReference { get; set; }
		public string Surname { get; set; }
		public string Postcode { get; set; }
		public string PhoneNumber { get; set; }
		public string EmailAddress { get; set; }
		public string Password { get; set; }
		public string ConfirmPassword { get; set; }
		public bool NoMorePaperBills { get; set; }

		bool passwordHasValue;
		public bool PasswordHasValue
		{
			get
			{
				return passwordHasValue;
			}
			set
			{
				passwordHasValue = value;
				OnPropertyChanged(nameof(PasswordHasValue));
			}
		}

		public bool EvaluateIsModelValid()
		{
			// Holds the validity from before this evaluation.
			var hasChanged = isModelValid;
			// Every text field must be non-blank and the customer reference exactly 8 characters
			// long, so a 7-character reference makes the model invalid whatever else is filled in.
			// NoMorePaperBills is not checked.
			if (!String.IsNullOrWhiteSpace(CustomerReference) && CustomerReference.Length == 8 &&
			    !String.IsNullOrWhiteSpace(Surname) && !String.IsNullOrWhiteSpace(Postcode) &&
			    !String.IsNullOrWhiteSpace(PhoneNumber) && !String.IsNullOrWhiteSpace(Password) &&
			    !String.IsNullOrWhiteSpace(ConfirmPassword) && !String.IsNullOrWhiteSpace(EmailAddress))
			{
				isModelValid = true;
			}
			else
			{
				isModelValid = false;
			}

			if (hasChanged != isModelValid)
			{
				// Assigning the property to itself first runs the getter, which re-evaluates and
				// finds no further change, then runs the setter, which raises PropertyChanged.
				// This happens only when validity flipped.
				IsModelValid = IsModelValid;
			}

			return isModelValid;
		}



	}
}

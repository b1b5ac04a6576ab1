/*
 * Adapts the Facebook SDK callback interface to settable delegates. Each handler is read once into
 * a local before the null check, and a success result is cast to TResult with JavaCast.
 */
using System;
using Android.Runtime;
using Java.Lang;
using Xamarin.Facebook;

namespace MobileApp.Android.Social
{
	class FacebookCallback<TResult> : Java.Lang.Object, IFacebookCallback
		where TResult : Java.Lang.Object
	{
		public Action HandleCancel { get; set; }
		public Action<FacebookException> HandleError { get; set; }
		public Action<TResult> HandleSuccess { get; set; }

		public void OnCancel()
		{
			var c = HandleCancel;
			if (c != null)
				c();
		}

		public void OnError(FacebookException error)
		{
			var c = HandleError;
			if (c != null)
				c(error);
		}

		public void OnSuccess(Java.Lang.Object result)
		{
			var c = HandleSuccess;
			if (c != null)
				c(result.JavaCast<TResult>());
		}
	}
}

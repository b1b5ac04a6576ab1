/*
 * Plain data holders: a user name pair, the error body returned by the API, an exception carrying
 * that body, and answer models.
 */
using System;
using System.Collections.Generic;
using MobileApp.Models.ReportStructure;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Enums;
using MobileApp.Models.Deserialization;
using Newtonsoft.Json;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Models.Internal
{
    public class UserInfoStore
    {
        // User Name
        public string U { get; set; }
        // Full Name
        public string F { get; set; }
    }

    public class ErrorResponse
    {
        /// <summary>
        /// These attributes map the snake_case keys "error" and "error_description" onto the
        /// fields.
        /// </summary>
        [JsonProperty(PropertyName = "error")]
        public string Error;
        [JsonProperty(PropertyName = "error_description")]
        public string ErrorDescription;
    }

    public class ApiErrorResponseException : Exception
    {
        /// <summary>
        /// No message is passed to the base Exception, so callers must read the details from Error.
        /// </summary>
        public ApiErrorResponseException(ErrorResponse error)
        {
            Error = error;
        }

        public ErrorResponse Error { get; set; }
    }

    public class ComplexQuestionAnswerModel
    {
        public string Question { get; set; }
        public string Answer { get; set; }
    }

    public class NestedAnswersWrapperModel
    {
        public List<IReportAnswerPartModel> Answers { get; set; }
        public string UniqueId { get; set; }
    }
}

namespace MobileApp.Shared.Localization {
    public partial class AppResources {
        
        public static string transfer_failed_limit_reached_saved_remaining {
            get {
                return ResourceManager.GetString("transfer_failed_limit_reached_saved_remaining", resourceCulture);
            }
        }
        
        public static string transfer_failed_limit_reached_title {
            get {
                return ResourceManager.GetString("transfer_failed_limit_reached_title", resourceCulture);
            }
        }
        
        public static string transfer_failed_limit_reached_ucr {
            get {
                return ResourceManager.GetString("transfer_failed_limit_reached_ucr", resourceCulture);
            }
        }
        
        public static string transfer_from_label {
            get {
                return ResourceManager.GetString("transfer_from_label", resourceCulture);
            }
        }
        
        public static string transfer_from_page_title {
            get {
                return ResourceManager.GetString("transfer_from_page_title", resourceCulture);
            }
        }
        
        public static string transfer_from_placeholder {
            get {
                return ResourceManager.GetString("transfer_from_placeholder", resourceCulture);
            }
        }
        
        public static string transfer_message_cancel {
            get {
                return ResourceManager.GetString("transfer_message_cancel", resourceCulture);
            }
        }
        
        public static string transfer_message_description_stored_transfer {
            get {
                return ResourceManager.GetString("transfer_message_description_stored_transfer", resourceCulture);
            }
        }
        
        public static string transfer_message_title_error {
            get {
                return ResourceManager.GetString("transfer_message_title_error", resourceCulture);
            }
        }
        
        public static string transfer_message_title_info {
            get {
                return ResourceManager.GetString("transfer_message_title_info", resourceCulture);
            }
        }
        
        public static string transfer_message_title_stored_transfer {
            get {
                return ResourceManager.GetString("transfer_message_title_stored_transfer", resourceCulture);
            }
        }
        
        public static string transfer_message_title_success {
            get {
                return ResourceManager.GetString("transfer_message_title_success", resourceCulture);
            }
        }
        
        public static string transfer_message_title_warning {
            get {
                return ResourceManager.GetString("transfer_message_title_warning", resourceCulture);
            }
        }
        
        public static string transfer_message_title_wrong {
            get {
                return ResourceManager.GetString("transfer_message_title_wrong", resourceCulture);
            }
        }
        
        public static string transfer_no_credit_access {
            get {
                return ResourceManager.GetString("transfer_no_credit_access", resourceCulture);
            }
        }
        
        public static string transfer_no_debit_access {
            get {
                return ResourceManager.GetString("transfer_no_debit_access", resourceCulture);
            }
        }
        
        public static string transfer_no_to_exception {
            get {
                return ResourceManager.GetString("transfer_no_to_exception", resourceCulture);
            }
        }
        
        public static string transfer_overview_from_description {
            get {
                return ResourceManager.GetString("transfer_overview_from_description", resourceCulture);
            }
        }
        
        public static string transfer_password_code {
            get {
                return ResourceManager.GetString("transfer_password_code", resourceCulture);
            }
        }
        
        public static string transfer_password_page_title {
            get {
                return ResourceManager.GetString("transfer_password_page_title", resourceCulture);
            }
        }
        
        public static string transfer_pin_no_statement {
            get {
                return ResourceManager.GetString("transfer_pin_no_statement", resourceCulture);
            }
        }
        
        public static string transfer_save {
            get {
                return ResourceManager.GetString("transfer_save", resourceCulture);
            }
        }
        
        public static string transfer_signing_status_fully_signed {
            get {
                return ResourceManager.GetString("transfer_signing_status_fully_signed", resourceCulture);
            }
        }
        
        public static string transfer_signing_status_partially_signed_multiple {
            get {
                return ResourceManager.GetString("transfer_signing_status_partially_signed_multiple", resourceCulture);
            }
        }
        
        public static string transfer_signing_status_partially_signed_single {
            get {
                return ResourceManager.GetString("transfer_signing_status_partially_signed_single", resourceCulture);
            }
        }
        
        public static string transfer_start {
            get {
                return ResourceManager.GetString("transfer_start", resourceCulture);
            }
        }
        
        public static string transfer_statement_free_statement {
            get {
                return ResourceManager.GetString("transfer_statement_free_statement", resourceCulture);
            }
        }
        
        public static string transfer_statement_label {
            get {
                return ResourceManager.GetString("transfer_statement_label", resourceCulture);
            }
        }
        
        public static string transfer_statement_page_title {
            get {
                return ResourceManager.GetString("transfer_statement_page_title", resourceCulture);
            }
        }
        
        public static string transfer_statement_structured_mask {
            get {
                return ResourceManager.GetString("transfer_statement_structured_mask", resourceCulture);
            }
        }
        
        public static string transfer_statement_structured_statement {
            get {
                return ResourceManager.GetString("transfer_statement_structured_statement", resourceCulture);
            }
        }
        
        public static string transfer_statement_structured_statement_invalid {
            get {
                return ResourceManager.GetString("transfer_statement_structured_statement_invalid", resourceCulture);
            }
        }
        
        public static string transfer_successfully_deleted {
            get {
                return ResourceManager.GetString("transfer_successfully_deleted", resourceCulture);
            }
        }
        
        public static string transfer_summary_amount {
            get {
                return ResourceManager.GetString("transfer_summary_amount", resourceCulture);
            }
        }
        
        public static string transfer_summary_confirm {
            get {
                return ResourceManager.GetString("transfer_summary_confirm", resourceCulture);
            }
        }
        
        public static string transfer_summary_execution_date {
            get {
                return ResourceManager.GetString("transfer_summary_execution_date", resourceCulture);
            }
        }
        
        public static string transfer_summary_from {
            get {
                return ResourceManager.GetString("transfer_summary_from", resourceCulture);
            }
        }
        
        public static string transfer_summary_info {
            get {
                return ResourceManager.GetString("transfer_summary_info", resourceCulture);
            }
        }
        
        public static string transfer_summary_statement {
            get {
                return ResourceManager.GetString("transfer_summary_statement", resourceCulture);
            }
        }
        
        public static string transfer_summary_title {
            get {
                return ResourceManager.GetString("transfer_summary_title", resourceCulture);
            }
        }
        
        public static string transfer_summary_to {
            get {
                return ResourceManager.GetString("transfer_summary_to", resourceCulture);
            }
        }
        
        public static string transfer_to_account_error_iban {
            get {
                return ResourceManager.GetString("transfer_to_account_error_iban", resourceCulture);
            }
        }
        
        public static string transfer_to_account_error_international {
            get {
                return ResourceManager.GetString("transfer_to_account_error_international", resourceCulture);
            }
        }
        
        public static string transfer_to_account_label {
            get {
                return ResourceManager.GetString("transfer_to_account_label", resourceCulture);
            }
        }
        
        public static string transfer_to_bank_accounts {
            get {
                return ResourceManager.GetString("transfer_to_bank_accounts", resourceCulture);
            }
        }
        
        public static string transfer_to_beneficiaries {
            get {
                return ResourceManager.GetString("transfer_to_beneficiaries", resourceCulture);
            }
        }
        
        public static string transfer_to_complete_for_new {
            get {
                return ResourceManager.GetString("transfer_to_complete_for_new", resourceCulture);
            }
        }
        
        public static string transfer_to_confirm_beneficiary {
            get {
                return ResourceManager.GetString("transfer_to_confirm_beneficiary", resourceCulture);
            }
        }
        
        public static string transfer_to_label {
            get {
                return ResourceManager.GetString("transfer_to_label", resourceCulture);
            }
        }
        
        public static string transfer_to_new_beneficiary_action {
            get {
                return ResourceManager.GetString("transfer_to_new_beneficiary_action", resourceCulture);
            }
        }
        
        public static string transfer_to_new_beneficiary_description {
            get {
                return ResourceManager.GetString("transfer_to_new_beneficiary_description", resourceCulture);
            }
        }
        
        public static string transfer_to_new_beneficiary_title {
            get {
                return ResourceManager.GetString("transfer_to_new_beneficiary_title", resourceCulture);
            }
        }
        
        public static string transfer_to_no_beneficiaries {
            get {
                return ResourceManager.GetString("transfer_to_no_beneficiaries", resourceCulture);
            }
        }
        
        public static string transfer_to_page_title {
            get {
                return ResourceManager.GetString("transfer_to_page_title", resourceCulture);
            }
        }
        
        public static string transfer_to_placeholder {
            get {
                return ResourceManager.GetString("transfer_to_placeholder", resourceCulture);
            }
        }
        
        public static string transfer_to_save_beneficiary_title {
            get {
                return ResourceManager.GetString("transfer_to_save_beneficiary_title", resourceCulture);
            }
        }
        
        public static string transfer_to_search_label {
            get {
                return ResourceManager.GetString("transfer_to_search_label", resourceCulture);
            }
        }
        
        public static string transfer_to_search_placeholder {
            get {
                return ResourceManager.GetString("transfer_to_search_placeholder", resourceCulture);
            }
        }
        
        public static string transfer_to_search_results {
            get {
                return ResourceManager.GetString("transfer_to_search_results", resourceCulture);
            }
        }
        
        public static string transfer_to_select_other_beneficiary {
            get {
                return ResourceManager.GetString("transfer_to_select_other_beneficiary", resourceCulture);
            }
        }
        
        public static string transfer_to_type_to_search {
            get {
                return ResourceManager.GetString("transfer_to_type_to_search", resourceCulture);
            }
        }
        
        public static string transfers_overview_history {
            get {
                return ResourceManager.GetString("transfers_overview_history", resourceCulture);
            }
        }
        
        public static string transfers_overview_page_title {
            get {
                return ResourceManager.GetString("transfers_overview_page_title", resourceCulture);
            }
        }
        
        public static string user_selection_action_close {
            get {
                return ResourceManager.GetString("user_selection_action_close", resourceCulture);
            }
        }
        
        public static string user_selection_action_register {
            get {
                return ResourceManager.GetString("user_selection_action_register", resourceCulture);
            }
        }
        
        public static string user_selection_empty_title {
            get {
                return ResourceManager.GetString("user_selection_empty_title", resourceCulture);
            }
        }
        
        public static string user_selection_invalid_registration_description {
            get {
                return ResourceManager.GetString("user_selection_invalid_registration_description", resourceCulture);
            }
        }
        
        public static string user_selection_invalid_registration_title {
            get {
                return ResourceManager.GetString("user_selection_invalid_registration_title", resourceCulture);
            }
        }
        
        public static string user_selection_title {
            get {
                return ResourceManager.GetString("user_selection_title", resourceCulture);
            }
        }
        
        public static string warning_title {
            get {
                return ResourceManager.GetString("warning_title", resourceCulture);
            }
        }
    }
}

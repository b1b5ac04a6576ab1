namespace MobileApp.Shared.Localization {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class AppResources {

        public static string account_creation_completion {
            get {
                return ResourceManager.GetString("account_creation_completion", resourceCulture);
            }
        }
        
        public static string account_creation_conditions {
            get {
                return ResourceManager.GetString("account_creation_conditions", resourceCulture);
            }
        }
        
        public static string account_creation_conditions_acceptance {
            get {
                return ResourceManager.GetString("account_creation_conditions_acceptance", resourceCulture);
            }
        }
        
        public static string account_creation_conditions_info {
            get {
                return ResourceManager.GetString("account_creation_conditions_info", resourceCulture);
            }
        }
        
        public static string account_creation_contact_me {
            get {
                return ResourceManager.GetString("account_creation_contact_me", resourceCulture);
            }
        }
        
        public static string account_creation_contact_me_description {
            get {
                return ResourceManager.GetString("account_creation_contact_me_description", resourceCulture);
            }
        }
        
        public static string account_creation_contact_me_description_in_registration {
            get {
                return ResourceManager.GetString("account_creation_contact_me_description_in_registration", resourceCulture);
            }
        }
        
        public static string account_creation_contact_me_title {
            get {
                return ResourceManager.GetString("account_creation_contact_me_title", resourceCulture);
            }
        }
        
        public static string account_creation_data_correctness {
            get {
                return ResourceManager.GetString("account_creation_data_correctness", resourceCulture);
            }
        }
        
        public static string account_creation_data_correctness_confirmation {
            get {
                return ResourceManager.GetString("account_creation_data_correctness_confirmation", resourceCulture);
            }
        }
        
        public static string account_creation_description_info {
            get {
                return ResourceManager.GetString("account_creation_description_info", resourceCulture);
            }
        }
        
        public static string account_creation_documents_received {
            get {
                return ResourceManager.GetString("account_creation_documents_received", resourceCulture);
            }
        }
        
        public static string account_creation_failed {
            get {
                return ResourceManager.GetString("account_creation_failed", resourceCulture);
            }
        }
        
        public static string account_creation_failed_declined {
            get {
                return ResourceManager.GetString("account_creation_failed_declined", resourceCulture);
            }
        }
        
        public static string account_creation_failed_waiting {
            get {
                return ResourceManager.GetString("account_creation_failed_waiting", resourceCulture);
            }
        }
        
        public static string account_creation_invalid_vat {
            get {
                return ResourceManager.GetString("account_creation_invalid_vat", resourceCulture);
            }
        }
        
        public static string account_creation_invalid_vat_belgian {
            get {
                return ResourceManager.GetString("account_creation_invalid_vat_belgian", resourceCulture);
            }
        }
        
        public static string account_creation_invalid_vat_length {
            get {
                return ResourceManager.GetString("account_creation_invalid_vat_length", resourceCulture);
            }
        }
        
        public static string account_creation_legal_title {
            get {
                return ResourceManager.GetString("account_creation_legal_title", resourceCulture);
            }
        }
        
        public static string account_creation_new_account {
            get {
                return ResourceManager.GetString("account_creation_new_account", resourceCulture);
            }
        }
        
        public static string account_creation_new_account_at_selvezo {
            get {
                return ResourceManager.GetString("account_creation_new_account_at_selvezo", resourceCulture);
            }
        }
        
        public static string account_creation_new_account_request {
            get {
                return ResourceManager.GetString("account_creation_new_account_request", resourceCulture);
            }
        }
        
        public static string account_creation_new_card_pin_info {
            get {
                return ResourceManager.GetString("account_creation_new_card_pin_info", resourceCulture);
            }
        }
        
        public static string account_creation_next_account_type {
            get {
                return ResourceManager.GetString("account_creation_next_account_type", resourceCulture);
            }
        }
        
        public static string account_creation_no_bank_switch_request {
            get {
                return ResourceManager.GetString("account_creation_no_bank_switch_request", resourceCulture);
            }
        }
        
        public static string account_creation_no_card_request {
            get {
                return ResourceManager.GetString("account_creation_no_card_request", resourceCulture);
            }
        }
        
        public static string account_creation_no_checking_request {
            get {
                return ResourceManager.GetString("account_creation_no_checking_request", resourceCulture);
            }
        }
        
        public static string account_creation_no_recurring_transfer_request {
            get {
                return ResourceManager.GetString("account_creation_no_recurring_transfer_request", resourceCulture);
            }
        }
        
        public static string account_creation_number {
            get {
                return ResourceManager.GetString("account_creation_number", resourceCulture);
            }
        }
        
        public static string account_creation_office_will_contact {
            get {
                return ResourceManager.GetString("account_creation_office_will_contact", resourceCulture);
            }
        }
        
        public static string account_creation_open {
            get {
                return ResourceManager.GetString("account_creation_open", resourceCulture);
            }
        }
        
        public static string account_creation_open_payment_account {
            get {
                return ResourceManager.GetString("account_creation_open_payment_account", resourceCulture);
            }
        }
        
        public static string account_creation_open_savings_account {
            get {
                return ResourceManager.GetString("account_creation_open_savings_account", resourceCulture);
            }
        }
        
        public static string account_creation_owner {
            get {
                return ResourceManager.GetString("account_creation_owner", resourceCulture);
            }
        }
        
        public static string account_creation_previous_account_type {
            get {
                return ResourceManager.GetString("account_creation_previous_account_type", resourceCulture);
            }
        }
        
        public static string account_creation_privacy_confirmation {
            get {
                return ResourceManager.GetString("account_creation_privacy_confirmation", resourceCulture);
            }
        }
        
        public static string account_creation_pro_user_description {
            get {
                return ResourceManager.GetString("account_creation_pro_user_description", resourceCulture);
            }
        }
        
        public static string account_creation_process {
            get {
                return ResourceManager.GetString("account_creation_process", resourceCulture);
            }
        }
        
        public static string account_creation_recurring_transfer_request {
            get {
                return ResourceManager.GetString("account_creation_recurring_transfer_request", resourceCulture);
            }
        }
        
        public static string account_creation_recurring_transfer_request_info {
            get {
                return ResourceManager.GetString("account_creation_recurring_transfer_request_info", resourceCulture);
            }
        }
        
        public static string account_creation_recurring_transfer_request_title {
            get {
                return ResourceManager.GetString("account_creation_recurring_transfer_request_title", resourceCulture);
            }
        }
        
        public static string account_creation_request_sent {
            get {
                return ResourceManager.GetString("account_creation_request_sent", resourceCulture);
            }
        }
        
        public static string account_creation_request_sent_info {
            get {
                return ResourceManager.GetString("account_creation_request_sent_info", resourceCulture);
            }
        }
        
        public static string account_creation_select_account_type {
            get {
                return ResourceManager.GetString("account_creation_select_account_type", resourceCulture);
            }
        }
        
        public static string account_creation_select_this_account_type {
            get {
                return ResourceManager.GetString("account_creation_select_this_account_type", resourceCulture);
            }
        }
        
        public static string account_creation_step_documents {
            get {
                return ResourceManager.GetString("account_creation_step_documents", resourceCulture);
            }
        }
        
        public static string account_creation_step_kyc {
            get {
                return ResourceManager.GetString("account_creation_step_kyc", resourceCulture);
            }
        }
        
        public static string account_creation_step_open_account {
            get {
                return ResourceManager.GetString("account_creation_step_open_account", resourceCulture);
            }
        }
        
        public static string account_creation_steps_left {
            get {
                return ResourceManager.GetString("account_creation_steps_left", resourceCulture);
            }
        }
        
        public static string account_creation_steps_right {
            get {
                return ResourceManager.GetString("account_creation_steps_right", resourceCulture);
            }
        }
        
        public static string account_creation_target_holder {
            get {
                return ResourceManager.GetString("account_creation_target_holder", resourceCulture);
            }
        }
        
        public static string account_creation_target_holder_child {
            get {
                return ResourceManager.GetString("account_creation_target_holder_child", resourceCulture);
            }
        }
        
        public static string account_creation_target_holder_company {
            get {
                return ResourceManager.GetString("account_creation_target_holder_company", resourceCulture);
            }
        }
        
        public static string account_creation_target_holder_multiple {
            get {
                return ResourceManager.GetString("account_creation_target_holder_multiple", resourceCulture);
            }
        }
        
        public static string account_creation_target_holder_myself {
            get {
                return ResourceManager.GetString("account_creation_target_holder_myself", resourceCulture);
            }
        }
        
        public static string account_creation_term_selection {
            get {
                return ResourceManager.GetString("account_creation_term_selection", resourceCulture);
            }
        }
        
        public static string account_creation_visit_office {
            get {
                return ResourceManager.GetString("account_creation_visit_office", resourceCulture);
            }
        }
        
        public static string account_creation_visit_office_in_registration {
            get {
                return ResourceManager.GetString("account_creation_visit_office_in_registration", resourceCulture);
            }
        }

        public static string account_detail_action_bank_account_details_description_label {
            get {
                return ResourceManager.GetString("account_detail_action_bank_account_details_description_label", resourceCulture);
            }
        }
        
        public static string account_detail_action_bank_account_details_description_placeholder {
            get {
                return ResourceManager.GetString("account_detail_action_bank_account_details_description_placeholder", resourceCulture);
            }
        }
        
        public static string account_detail_action_bank_account_details_holder {
            get {
                return ResourceManager.GetString("account_detail_action_bank_account_details_holder", resourceCulture);
            }
        }
        
        public static string account_detail_action_bank_account_details_mandate_holders {
            get {
                return ResourceManager.GetString("account_detail_action_bank_account_details_mandate_holders", resourceCulture);
            }
        }
        
        public static string account_detail_action_bank_account_details_name {
            get {
                return ResourceManager.GetString("account_detail_action_bank_account_details_name", resourceCulture);
            }
        }
        
        public static string account_detail_action_bank_account_details_opening_date {
            get {
                return ResourceManager.GetString("account_detail_action_bank_account_details_opening_date", resourceCulture);
            }
        }
        
        public static string account_detail_action_bank_account_details_title {
            get {
                return ResourceManager.GetString("account_detail_action_bank_account_details_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_bank_account_details_type {
            get {
                return ResourceManager.GetString("account_detail_action_bank_account_details_type", resourceCulture);
            }
        }
        
        public static string account_detail_action_cards_empty_list {
            get {
                return ResourceManager.GetString("account_detail_action_cards_empty_list", resourceCulture);
            }
        }
        
        public static string account_detail_action_consents_consent_granted {
            get {
                return ResourceManager.GetString("account_detail_action_consents_consent_granted", resourceCulture);
            }
        }
        
        public static string account_detail_action_consents_empty_list {
            get {
                return ResourceManager.GetString("account_detail_action_consents_empty_list", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_authentication_reactivate {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_authentication_reactivate", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_authentication_refuse {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_authentication_refuse", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_confirm_reactivate {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_confirm_reactivate", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_confirm_refuse {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_confirm_refuse", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_detail_info_refuse_all {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_detail_info_refuse_all", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_detail_info_refuse_first {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_detail_info_refuse_first", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_detail_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_detail_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_confirm_refuse {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_confirm_refuse", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_creation_date {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_creation_date", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_direct_debit {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_direct_debit", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_direct_debit_belgian {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_direct_debit_belgian", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_direct_debit_european {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_direct_debit_european", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_direct_debit_number {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_direct_debit_number", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_direct_debit_type {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_direct_debit_type", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_end_date {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_end_date", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_from {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_from", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_id {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_id", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_refuse_since {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_refuse_since", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_to {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_to", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_details_type {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_details_type", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_list_last_execution {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_list_last_execution", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_list_no_last_execution {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_list_no_last_execution", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_list_page_empty_active_list {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_list_page_empty_active_list", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_list_page_empty_ended_list {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_list_page_empty_ended_list", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_list_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_list_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_list_refuse {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_list_refuse", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_list_refused_since {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_list_refused_since", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_list_tab_active {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_list_tab_active", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_list_tab_ended {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_list_tab_ended", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_overview_active {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_overview_active", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_overview_details {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_overview_details", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_overview_ended {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_overview_ended", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_overview_history {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_overview_history", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_overview_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_overview_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_overview_reactivate {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_overview_reactivate", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_overview_refuse {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_overview_refuse", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_overview_refused {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_overview_refused", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_refuse_all_recoveries {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_refuse_all_recoveries", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_refuse_first_recovery {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_refuse_first_recovery", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_refuse_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_refuse_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_refuse_text {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_refuse_text", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_refuse_warning_text {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_refuse_warning_text", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_refuse_warning_title {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_refuse_warning_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_direct_debit_summary_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_direct_debit_summary_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_create_confirmation {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_create_confirmation", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_create_sign_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_create_sign_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_delete_confirmation {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_delete_confirmation", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_delete_sign_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_delete_sign_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_amount {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_amount", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_delete {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_delete", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_edit {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_edit", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_end {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_end", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_end_break {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_end_break", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_frequency {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_frequency", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_from {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_from", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_next_execution {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_next_execution", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_no_end_date {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_no_end_date", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_pause {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_pause", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_paused {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_paused", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_resume {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_resume", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_start {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_start", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_start_break {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_start_break", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_statement {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_statement", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_to {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_to", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_detail_type {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_detail_type", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_end_end_date {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_end_end_date", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_end_no_end_date {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_end_no_end_date", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_end_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_end_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_end_transaction_count {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_end_transaction_count", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_end_transactions {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_end_transactions", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_daily {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_daily", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_every {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_every", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_every_day {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_every_day", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_every_month {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_every_month", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_every_week {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_every_week", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_every_x_months {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_every_x_months", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_every_x_weeks {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_every_x_weeks", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_every_year {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_every_year", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_monthly {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_monthly", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_months {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_months", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_weekly {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_weekly", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_weeks {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_weeks", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_frequency_yearly {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_frequency_yearly", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_list_next_execution {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_list_next_execution", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_list_page_empty_list {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_list_page_empty_list", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_list_paused_until {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_list_paused_until", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_above_amount {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_above_amount", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_above_amount_tab_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_above_amount_tab_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_confirm {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_confirm", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_fixed_amount {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_fixed_amount", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_fixed_amount_tab_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_fixed_amount_tab_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_from {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_from", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_not_allowed {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_not_allowed", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_period {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_period", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_period_placeholder {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_period_placeholder", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_statement {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_statement", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_statement_placeholder {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_statement_placeholder", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_to {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_to", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_overview_to_placeholder {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_overview_to_placeholder", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_pause_confirmation {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_pause_confirmation", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_pause_end_break {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_pause_end_break", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_pause_end_date_error {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_pause_end_date_error", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_pause_no_end_date {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_pause_no_end_date", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_pause_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_pause_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_pause_sign_page_title {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_pause_sign_page_title", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_pause_start_break {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_pause_start_break", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_period_confirm {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_period_confirm", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_period_end {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_period_end", resourceCulture);
            }
        }
        
        public static string account_detail_action_recurring_transfer_period_frequency {
            get {
                return ResourceManager.GetString("account_detail_action_recurring_transfer_period_frequency", resourceCulture);
            }
        }
    }
}

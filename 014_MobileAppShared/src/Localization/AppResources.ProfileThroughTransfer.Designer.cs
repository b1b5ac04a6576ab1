namespace MobileApp.Shared.Localization {
    public partial class AppResources {
        
        public static string profile_update_email_page_title {
            get {
                return ResourceManager.GetString("profile_update_email_page_title", resourceCulture);
            }
        }
        
        public static string profile_update_email_save {
            get {
                return ResourceManager.GetString("profile_update_email_save", resourceCulture);
            }
        }
        
        public static string profile_update_phone_number_label {
            get {
                return ResourceManager.GetString("profile_update_phone_number_label", resourceCulture);
            }
        }
        
        public static string profile_update_phone_number_page_title {
            get {
                return ResourceManager.GetString("profile_update_phone_number_page_title", resourceCulture);
            }
        }
        
        public static string qr_scanner_hint {
            get {
                return ResourceManager.GetString("qr_scanner_hint", resourceCulture);
            }
        }
        
        public static string qr_scanner_permissions_required {
            get {
                return ResourceManager.GetString("qr_scanner_permissions_required", resourceCulture);
            }
        }
        
        public static string qr_scanner_title {
            get {
                return ResourceManager.GetString("qr_scanner_title", resourceCulture);
            }
        }
        
        public static string qr_scanner_unknown_message {
            get {
                return ResourceManager.GetString("qr_scanner_unknown_message", resourceCulture);
            }
        }
        
        public static string qr_scanner_unknown_title {
            get {
                return ResourceManager.GetString("qr_scanner_unknown_title", resourceCulture);
            }
        }
        
        public static string receive_amount {
            get {
                return ResourceManager.GetString("receive_amount", resourceCulture);
            }
        }
        
        public static string receive_info {
            get {
                return ResourceManager.GetString("receive_info", resourceCulture);
            }
        }
        
        public static string receive_let_scan {
            get {
                return ResourceManager.GetString("receive_let_scan", resourceCulture);
            }
        }
        
        public static string receive_let_scan_or_share {
            get {
                return ResourceManager.GetString("receive_let_scan_or_share", resourceCulture);
            }
        }
        
        public static string receive_on_label {
            get {
                return ResourceManager.GetString("receive_on_label", resourceCulture);
            }
        }
        
        public static string receive_on_page_title {
            get {
                return ResourceManager.GetString("receive_on_page_title", resourceCulture);
            }
        }
        
        public static string receive_on_placeholder {
            get {
                return ResourceManager.GetString("receive_on_placeholder", resourceCulture);
            }
        }
        
        public static string receive_request_payment {
            get {
                return ResourceManager.GetString("receive_request_payment", resourceCulture);
            }
        }
        
        public static string receive_return_to_request {
            get {
                return ResourceManager.GetString("receive_return_to_request", resourceCulture);
            }
        }
        
        public static string receive_share_text {
            get {
                return ResourceManager.GetString("receive_share_text", resourceCulture);
            }
        }
        
        public static string receive_statement {
            get {
                return ResourceManager.GetString("receive_statement", resourceCulture);
            }
        }
        
        public static string registration_become_customer {
            get {
                return ResourceManager.GetString("registration_become_customer", resourceCulture);
            }
        }
        
        public static string registration_become_customer_info {
            get {
                return ResourceManager.GetString("registration_become_customer_info", resourceCulture);
            }
        }
        
        public static string registration_become_customer_title {
            get {
                return ResourceManager.GetString("registration_become_customer_title", resourceCulture);
            }
        }
        
        public static string registration_biometrics_android_face {
            get {
                return ResourceManager.GetString("registration_biometrics_android_face", resourceCulture);
            }
        }
        
        public static string registration_biometrics_android_touch {
            get {
                return ResourceManager.GetString("registration_biometrics_android_touch", resourceCulture);
            }
        }
        
        public static string registration_biometrics_help_content {
            get {
                return ResourceManager.GetString("registration_biometrics_help_content", resourceCulture);
            }
        }
        
        public static string registration_biometrics_help_face {
            get {
                return ResourceManager.GetString("registration_biometrics_help_face", resourceCulture);
            }
        }
        
        public static string registration_biometrics_help_faq_url {
            get {
                return ResourceManager.GetString("registration_biometrics_help_faq_url", resourceCulture);
            }
        }
        
        public static string registration_biometrics_help_header {
            get {
                return ResourceManager.GetString("registration_biometrics_help_header", resourceCulture);
            }
        }
        
        public static string registration_biometrics_help_office_url {
            get {
                return ResourceManager.GetString("registration_biometrics_help_office_url", resourceCulture);
            }
        }
        
        public static string registration_biometrics_help_touch {
            get {
                return ResourceManager.GetString("registration_biometrics_help_touch", resourceCulture);
            }
        }
        
        public static string registration_biometrics_ios_face {
            get {
                return ResourceManager.GetString("registration_biometrics_ios_face", resourceCulture);
            }
        }
        
        public static string registration_biometrics_ios_touch {
            get {
                return ResourceManager.GetString("registration_biometrics_ios_touch", resourceCulture);
            }
        }
        
        public static string registration_biometrics_message {
            get {
                return ResourceManager.GetString("registration_biometrics_message", resourceCulture);
            }
        }
        
        public static string registration_biometrics_warning {
            get {
                return ResourceManager.GetString("registration_biometrics_warning", resourceCulture);
            }
        }
        
        public static string registration_code_not_working {
            get {
                return ResourceManager.GetString("registration_code_not_working", resourceCulture);
            }
        }
        
        public static string registration_completed {
            get {
                return ResourceManager.GetString("registration_completed", resourceCulture);
            }
        }
        
        public static string registration_completed_description_1 {
            get {
                return ResourceManager.GetString("registration_completed_description_1", resourceCulture);
            }
        }
        
        public static string registration_completed_description_2 {
            get {
                return ResourceManager.GetString("registration_completed_description_2", resourceCulture);
            }
        }
        
        public static string registration_completed_description_3 {
            get {
                return ResourceManager.GetString("registration_completed_description_3", resourceCulture);
            }
        }
        
        public static string registration_confirmation_code {
            get {
                return ResourceManager.GetString("registration_confirmation_code", resourceCulture);
            }
        }
        
        public static string registration_flow_itsme_data_fetching {
            get {
                return ResourceManager.GetString("registration_flow_itsme_data_fetching", resourceCulture);
            }
        }
        
        public static string registration_flow_itsme_description {
            get {
                return ResourceManager.GetString("registration_flow_itsme_description", resourceCulture);
            }
        }
        
        public static string registration_flow_itsme_name {
            get {
                return ResourceManager.GetString("registration_flow_itsme_name", resourceCulture);
            }
        }
        
        public static string registration_flow_numbers_description {
            get {
                return ResourceManager.GetString("registration_flow_numbers_description", resourceCulture);
            }
        }
        
        public static string registration_flow_numbers_info {
            get {
                return ResourceManager.GetString("registration_flow_numbers_info", resourceCulture);
            }
        }
        
        public static string registration_flow_numbers_name {
            get {
                return ResourceManager.GetString("registration_flow_numbers_name", resourceCulture);
            }
        }
        
        public static string registration_flow_online_description {
            get {
                return ResourceManager.GetString("registration_flow_online_description", resourceCulture);
            }
        }
        
        public static string registration_flow_online_name {
            get {
                return ResourceManager.GetString("registration_flow_online_name", resourceCulture);
            }
        }
        
        public static string registration_flow_pro_online_description {
            get {
                return ResourceManager.GetString("registration_flow_pro_online_description", resourceCulture);
            }
        }
        
        public static string registration_flow_pro_online_name {
            get {
                return ResourceManager.GetString("registration_flow_pro_online_name", resourceCulture);
            }
        }
        
        public static string registration_flow_pro_pro_description {
            get {
                return ResourceManager.GetString("registration_flow_pro_pro_description", resourceCulture);
            }
        }
        
        public static string registration_flow_pro_pro_name {
            get {
                return ResourceManager.GetString("registration_flow_pro_pro_name", resourceCulture);
            }
        }
        
        public static string registration_flow_pro_title {
            get {
                return ResourceManager.GetString("registration_flow_pro_title", resourceCulture);
            }
        }
        
        public static string registration_flow_pro_user_description {
            get {
                return ResourceManager.GetString("registration_flow_pro_user_description", resourceCulture);
            }
        }
        
        public static string registration_flow_pro_user_register {
            get {
                return ResourceManager.GetString("registration_flow_pro_user_register", resourceCulture);
            }
        }
        
        public static string registration_flow_pro_user_title {
            get {
                return ResourceManager.GetString("registration_flow_pro_user_title", resourceCulture);
            }
        }
        
        public static string registration_flow_scan_description {
            get {
                return ResourceManager.GetString("registration_flow_scan_description", resourceCulture);
            }
        }
        
        public static string registration_flow_scan_info {
            get {
                return ResourceManager.GetString("registration_flow_scan_info", resourceCulture);
            }
        }
        
        public static string registration_flow_scan_name {
            get {
                return ResourceManager.GetString("registration_flow_scan_name", resourceCulture);
            }
        }
        
        public static string registration_flow_selection_header {
            get {
                return ResourceManager.GetString("registration_flow_selection_header", resourceCulture);
            }
        }
        
        public static string registration_help_needed {
            get {
                return ResourceManager.GetString("registration_help_needed", resourceCulture);
            }
        }
        
        public static string registration_help_needed_info {
            get {
                return ResourceManager.GetString("registration_help_needed_info", resourceCulture);
            }
        }
        
        public static string registration_installation_number {
            get {
                return ResourceManager.GetString("registration_installation_number", resourceCulture);
            }
        }
        
        public static string registration_invalid_installation_number {
            get {
                return ResourceManager.GetString("registration_invalid_installation_number", resourceCulture);
            }
        }
        
        public static string registration_invalid_installation_number_too_short {
            get {
                return ResourceManager.GetString("registration_invalid_installation_number_too_short", resourceCulture);
            }
        }
        
        public static string registration_invalid_subscription_number {
            get {
                return ResourceManager.GetString("registration_invalid_subscription_number", resourceCulture);
            }
        }
        
        public static string registration_invalid_subscription_number_too_short {
            get {
                return ResourceManager.GetString("registration_invalid_subscription_number_too_short", resourceCulture);
            }
        }
        
        public static string registration_no_customer {
            get {
                return ResourceManager.GetString("registration_no_customer", resourceCulture);
            }
        }
        
        public static string registration_online_step_1 {
            get {
                return ResourceManager.GetString("registration_online_step_1", resourceCulture);
            }
        }
        
        public static string registration_online_step_2 {
            get {
                return ResourceManager.GetString("registration_online_step_2", resourceCulture);
            }
        }
        
        public static string registration_online_step_2_pro {
            get {
                return ResourceManager.GetString("registration_online_step_2_pro", resourceCulture);
            }
        }
        
        public static string registration_online_step_3 {
            get {
                return ResourceManager.GetString("registration_online_step_3", resourceCulture);
            }
        }
        
        public static string registration_online_step_4 {
            get {
                return ResourceManager.GetString("registration_online_step_4", resourceCulture);
            }
        }
        
        public static string registration_online_step_5 {
            get {
                return ResourceManager.GetString("registration_online_step_5", resourceCulture);
            }
        }
        
        public static string registration_prefer_appointment {
            get {
                return ResourceManager.GetString("registration_prefer_appointment", resourceCulture);
            }
        }
        
        public static string registration_register {
            get {
                return ResourceManager.GetString("registration_register", resourceCulture);
            }
        }
        
        public static string registration_repeat_security_code_info {
            get {
                return ResourceManager.GetString("registration_repeat_security_code_info", resourceCulture);
            }
        }
        
        public static string registration_scan {
            get {
                return ResourceManager.GetString("registration_scan", resourceCulture);
            }
        }
        
        public static string registration_security_code_set {
            get {
                return ResourceManager.GetString("registration_security_code_set", resourceCulture);
            }
        }
        
        public static string registration_set_security_code {
            get {
                return ResourceManager.GetString("registration_set_security_code", resourceCulture);
            }
        }
        
        public static string registration_set_security_code_info {
            get {
                return ResourceManager.GetString("registration_set_security_code_info", resourceCulture);
            }
        }
        
        public static string registration_subscription_number {
            get {
                return ResourceManager.GetString("registration_subscription_number", resourceCulture);
            }
        }
        
        public static string registration_success {
            get {
                return ResourceManager.GetString("registration_success", resourceCulture);
            }
        }
        
        public static string registration_your_confirmation_code {
            get {
                return ResourceManager.GetString("registration_your_confirmation_code", resourceCulture);
            }
        }
        
        public static string registration_your_confirmation_code_info_office {
            get {
                return ResourceManager.GetString("registration_your_confirmation_code_info_office", resourceCulture);
            }
        }
        
        public static string registration_your_confirmation_code_info_online {
            get {
                return ResourceManager.GetString("registration_your_confirmation_code_info_online", resourceCulture);
            }
        }
        
        public static string registration_your_office {
            get {
                return ResourceManager.GetString("registration_your_office", resourceCulture);
            }
        }
        
        public static string scan_failed {
            get {
                return ResourceManager.GetString("scan_failed", resourceCulture);
            }
        }
        
        public static string scan_format_unsupported {
            get {
                return ResourceManager.GetString("scan_format_unsupported", resourceCulture);
            }
        }
        
        public static string scan_parsing_failed {
            get {
                return ResourceManager.GetString("scan_parsing_failed", resourceCulture);
            }
        }
        
        public static string scan_qr_info_bancontact {
            get {
                return ResourceManager.GetString("scan_qr_info_bancontact", resourceCulture);
            }
        }
        
        public static string scan_qr_info_epc {
            get {
                return ResourceManager.GetString("scan_qr_info_epc", resourceCulture);
            }
        }
        
        public static string scan_qr_info_payconiq {
            get {
                return ResourceManager.GetString("scan_qr_info_payconiq", resourceCulture);
            }
        }
        
        public static string scan_qr_info_pom {
            get {
                return ResourceManager.GetString("scan_qr_info_pom", resourceCulture);
            }
        }
        
        public static string scan_qr_info_title {
            get {
                return ResourceManager.GetString("scan_qr_info_title", resourceCulture);
            }
        }
        
        public static string scan_qr_info_wero {
            get {
                return ResourceManager.GetString("scan_qr_info_wero", resourceCulture);
            }
        }
        
        public static string scan_result_action_payconiq {
            get {
                return ResourceManager.GetString("scan_result_action_payconiq", resourceCulture);
            }
        }
        
        public static string scan_result_action_pom {
            get {
                return ResourceManager.GetString("scan_result_action_pom", resourceCulture);
            }
        }
        
        public static string scan_result_continue {
            get {
                return ResourceManager.GetString("scan_result_continue", resourceCulture);
            }
        }
        
        public static string scan_result_info_payconiq {
            get {
                return ResourceManager.GetString("scan_result_info_payconiq", resourceCulture);
            }
        }
        
        public static string scan_result_info_payconiq_download {
            get {
                return ResourceManager.GetString("scan_result_info_payconiq_download", resourceCulture);
            }
        }
        
        public static string scan_result_info_pom {
            get {
                return ResourceManager.GetString("scan_result_info_pom", resourceCulture);
            }
        }
        
        public static string scan_result_info_transfer {
            get {
                return ResourceManager.GetString("scan_result_info_transfer", resourceCulture);
            }
        }
        
        public static string scan_result_info_wero {
            get {
                return ResourceManager.GetString("scan_result_info_wero", resourceCulture);
            }
        }
        
        public static string scan_result_info_whitelist_url {
            get {
                return ResourceManager.GetString("scan_result_info_whitelist_url", resourceCulture);
            }
        }
        
        public static string scan_result_log_in_first {
            get {
                return ResourceManager.GetString("scan_result_log_in_first", resourceCulture);
            }
        }
        
        public static string scan_result_pay_with {
            get {
                return ResourceManager.GetString("scan_result_pay_with", resourceCulture);
            }
        }
        
        public static string scan_result_transfer {
            get {
                return ResourceManager.GetString("scan_result_transfer", resourceCulture);
            }
        }
        
        public static string scan_result_unknown {
            get {
                return ResourceManager.GetString("scan_result_unknown", resourceCulture);
            }
        }
        
        public static string scan_result_unknown_description {
            get {
                return ResourceManager.GetString("scan_result_unknown_description", resourceCulture);
            }
        }
        
        public static string search_advanced_all {
            get {
                return ResourceManager.GetString("search_advanced_all", resourceCulture);
            }
        }
        
        public static string search_advanced_amount {
            get {
                return ResourceManager.GetString("search_advanced_amount", resourceCulture);
            }
        }
        
        public static string search_advanced_incoming {
            get {
                return ResourceManager.GetString("search_advanced_incoming", resourceCulture);
            }
        }
        
        public static string search_advanced_outgoing {
            get {
                return ResourceManager.GetString("search_advanced_outgoing", resourceCulture);
            }
        }
        
        public static string search_advanced_transactions {
            get {
                return ResourceManager.GetString("search_advanced_transactions", resourceCulture);
            }
        }
        
        public static string search_documents_placeholder {
            get {
                return ResourceManager.GetString("search_documents_placeholder", resourceCulture);
            }
        }
        
        public static string search_offices_placeholder {
            get {
                return ResourceManager.GetString("search_offices_placeholder", resourceCulture);
            }
        }
        
        public static string search_period_from_start {
            get {
                return ResourceManager.GetString("search_period_from_start", resourceCulture);
            }
        }
        
        public static string search_period_last_month {
            get {
                return ResourceManager.GetString("search_period_last_month", resourceCulture);
            }
        }
        
        public static string search_period_last_months {
            get {
                return ResourceManager.GetString("search_period_last_months", resourceCulture);
            }
        }
        
        public static string search_period_other {
            get {
                return ResourceManager.GetString("search_period_other", resourceCulture);
            }
        }
        
        public static string search_period_title {
            get {
                return ResourceManager.GetString("search_period_title", resourceCulture);
            }
        }
        
        public static string search_placeholder {
            get {
                return ResourceManager.GetString("search_placeholder", resourceCulture);
            }
        }
        
        public static string search_result_paymentfiles {
            get {
                return ResourceManager.GetString("search_result_paymentfiles", resourceCulture);
            }
        }
        
        public static string search_result_transactions {
            get {
                return ResourceManager.GetString("search_result_transactions", resourceCulture);
            }
        }
        
        public static string search_results {
            get {
                return ResourceManager.GetString("search_results", resourceCulture);
            }
        }
        
        public static string services_accounts_count {
            get {
                return ResourceManager.GetString("services_accounts_count", resourceCulture);
            }
        }
        
        public static string services_accounts_fetch_error {
            get {
                return ResourceManager.GetString("services_accounts_fetch_error", resourceCulture);
            }
        }
        
        public static string services_accounts_none {
            get {
                return ResourceManager.GetString("services_accounts_none", resourceCulture);
            }
        }
        
        public static string services_accounts_one {
            get {
                return ResourceManager.GetString("services_accounts_one", resourceCulture);
            }
        }
        
        public static string services_accounts_title {
            get {
                return ResourceManager.GetString("services_accounts_title", resourceCulture);
            }
        }
        
        public static string services_cards_count {
            get {
                return ResourceManager.GetString("services_cards_count", resourceCulture);
            }
        }
        
        public static string services_cards_fetch_error {
            get {
                return ResourceManager.GetString("services_cards_fetch_error", resourceCulture);
            }
        }
        
        public static string services_cards_none {
            get {
                return ResourceManager.GetString("services_cards_none", resourceCulture);
            }
        }
        
        public static string services_cards_one {
            get {
                return ResourceManager.GetString("services_cards_one", resourceCulture);
            }
        }
        
        public static string services_cards_title {
            get {
                return ResourceManager.GetString("services_cards_title", resourceCulture);
            }
        }
        
        public static string services_insurances_count {
            get {
                return ResourceManager.GetString("services_insurances_count", resourceCulture);
            }
        }
        
        public static string services_insurances_description {
            get {
                return ResourceManager.GetString("services_insurances_description", resourceCulture);
            }
        }
        
        public static string services_insurances_none {
            get {
                return ResourceManager.GetString("services_insurances_none", resourceCulture);
            }
        }
        
        public static string services_insurances_one {
            get {
                return ResourceManager.GetString("services_insurances_one", resourceCulture);
            }
        }
        
        public static string services_insurances_title {
            get {
                return ResourceManager.GetString("services_insurances_title", resourceCulture);
            }
        }
        
        public static string services_investments_count {
            get {
                return ResourceManager.GetString("services_investments_count", resourceCulture);
            }
        }
        
        public static string services_investments_fetch_error {
            get {
                return ResourceManager.GetString("services_investments_fetch_error", resourceCulture);
            }
        }
        
        public static string services_investments_none {
            get {
                return ResourceManager.GetString("services_investments_none", resourceCulture);
            }
        }
        
        public static string services_investments_one {
            get {
                return ResourceManager.GetString("services_investments_one", resourceCulture);
            }
        }
        
        public static string services_investments_title {
            get {
                return ResourceManager.GetString("services_investments_title", resourceCulture);
            }
        }
        
        public static string services_loans_count {
            get {
                return ResourceManager.GetString("services_loans_count", resourceCulture);
            }
        }
        
        public static string services_loans_fetch_error {
            get {
                return ResourceManager.GetString("services_loans_fetch_error", resourceCulture);
            }
        }
        
        public static string services_loans_none {
            get {
                return ResourceManager.GetString("services_loans_none", resourceCulture);
            }
        }
        
        public static string services_loans_one {
            get {
                return ResourceManager.GetString("services_loans_one", resourceCulture);
            }
        }
        
        public static string services_loans_title {
            get {
                return ResourceManager.GetString("services_loans_title", resourceCulture);
            }
        }
        
        public static string services_our_offer {
            get {
                return ResourceManager.GetString("services_our_offer", resourceCulture);
            }
        }
        
        public static string services_overview_accounts {
            get {
                return ResourceManager.GetString("services_overview_accounts", resourceCulture);
            }
        }
        
        public static string share_title {
            get {
                return ResourceManager.GetString("share_title", resourceCulture);
            }
        }
        
        public static string sign_extra_safe_beneficiary_new_description {
            get {
                return ResourceManager.GetString("sign_extra_safe_beneficiary_new_description", resourceCulture);
            }
        }
        
        public static string sign_extra_safe_beneficiary_trust_confirmation {
            get {
                return ResourceManager.GetString("sign_extra_safe_beneficiary_trust_confirmation", resourceCulture);
            }
        }
        
        public static string startup_message_title_error {
            get {
                return ResourceManager.GetString("startup_message_title_error", resourceCulture);
            }
        }
        
        public static string startup_message_title_info {
            get {
                return ResourceManager.GetString("startup_message_title_info", resourceCulture);
            }
        }
        
        public static string startup_message_title_success {
            get {
                return ResourceManager.GetString("startup_message_title_success", resourceCulture);
            }
        }
        
        public static string startup_message_title_warning {
            get {
                return ResourceManager.GetString("startup_message_title_warning", resourceCulture);
            }
        }
        
        public static string stored_transfer_confirmed {
            get {
                return ResourceManager.GetString("stored_transfer_confirmed", resourceCulture);
            }
        }
        
        public static string stored_transfer_list_no_selection_amount {
            get {
                return ResourceManager.GetString("stored_transfer_list_no_selection_amount", resourceCulture);
            }
        }
        
        public static string stored_transfer_signed {
            get {
                return ResourceManager.GetString("stored_transfer_signed", resourceCulture);
            }
        }
        
        public static string stored_transfer_signed_signature {
            get {
                return ResourceManager.GetString("stored_transfer_signed_signature", resourceCulture);
            }
        }
        
        public static string stored_transfer_signing_title {
            get {
                return ResourceManager.GetString("stored_transfer_signing_title", resourceCulture);
            }
        }
        
        public static string stored_transfer_signing_title_single {
            get {
                return ResourceManager.GetString("stored_transfer_signing_title_single", resourceCulture);
            }
        }
        
        public static string stored_transfers_all {
            get {
                return ResourceManager.GetString("stored_transfers_all", resourceCulture);
            }
        }
        
        public static string stored_transfers_confirmed {
            get {
                return ResourceManager.GetString("stored_transfers_confirmed", resourceCulture);
            }
        }
        
        public static string stored_transfers_delete_confirm {
            get {
                return ResourceManager.GetString("stored_transfers_delete_confirm", resourceCulture);
            }
        }
        
        public static string stored_transfers_delete_confirm_multiple {
            get {
                return ResourceManager.GetString("stored_transfers_delete_confirm_multiple", resourceCulture);
            }
        }
        
        public static string stored_transfers_delete_info {
            get {
                return ResourceManager.GetString("stored_transfers_delete_info", resourceCulture);
            }
        }
        
        public static string stored_transfers_delete_info_multiple {
            get {
                return ResourceManager.GetString("stored_transfers_delete_info_multiple", resourceCulture);
            }
        }
        
        public static string stored_transfers_delete_title {
            get {
                return ResourceManager.GetString("stored_transfers_delete_title", resourceCulture);
            }
        }
        
        public static string stored_transfers_delete_title_multiple {
            get {
                return ResourceManager.GetString("stored_transfers_delete_title_multiple", resourceCulture);
            }
        }
        
        public static string stored_transfers_executed {
            get {
                return ResourceManager.GetString("stored_transfers_executed", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_amount {
            get {
                return ResourceManager.GetString("stored_transfers_list_amount", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_confirm {
            get {
                return ResourceManager.GetString("stored_transfers_list_confirm", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_confirm_single {
            get {
                return ResourceManager.GetString("stored_transfers_list_confirm_single", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_count {
            get {
                return ResourceManager.GetString("stored_transfers_list_count", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_count_single {
            get {
                return ResourceManager.GetString("stored_transfers_list_count_single", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_creation_date {
            get {
                return ResourceManager.GetString("stored_transfers_list_creation_date", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_execution_date {
            get {
                return ResourceManager.GetString("stored_transfers_list_execution_date", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_from {
            get {
                return ResourceManager.GetString("stored_transfers_list_from", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_page_title {
            get {
                return ResourceManager.GetString("stored_transfers_list_page_title", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_sign_x {
            get {
                return ResourceManager.GetString("stored_transfers_list_sign_x", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_statement {
            get {
                return ResourceManager.GetString("stored_transfers_list_statement", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_to {
            get {
                return ResourceManager.GetString("stored_transfers_list_to", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_total {
            get {
                return ResourceManager.GetString("stored_transfers_list_total", resourceCulture);
            }
        }
        
        public static string stored_transfers_list_transfer_x {
            get {
                return ResourceManager.GetString("stored_transfers_list_transfer_x", resourceCulture);
            }
        }
        
        public static string stored_transfers_selected {
            get {
                return ResourceManager.GetString("stored_transfers_selected", resourceCulture);
            }
        }
        
        public static string stored_transfers_sign_list_confirm {
            get {
                return ResourceManager.GetString("stored_transfers_sign_list_confirm", resourceCulture);
            }
        }
        
        public static string stored_transfers_sign_list_confirm_single {
            get {
                return ResourceManager.GetString("stored_transfers_sign_list_confirm_single", resourceCulture);
            }
        }
        
        public static string stored_transfers_signed {
            get {
                return ResourceManager.GetString("stored_transfers_signed", resourceCulture);
            }
        }
        
        public static string subscription_selection_select_default {
            get {
                return ResourceManager.GetString("subscription_selection_select_default", resourceCulture);
            }
        }
        
        public static string subscription_selection_skip {
            get {
                return ResourceManager.GetString("subscription_selection_skip", resourceCulture);
            }
        }
        
        public static string tabbar_communication_title {
            get {
                return ResourceManager.GetString("tabbar_communication_title", resourceCulture);
            }
        }
        
        public static string tabbar_overview_title {
            get {
                return ResourceManager.GetString("tabbar_overview_title", resourceCulture);
            }
        }
        
        public static string tabbar_paying_title {
            get {
                return ResourceManager.GetString("tabbar_paying_title", resourceCulture);
            }
        }
        
        public static string tabbar_products_title {
            get {
                return ResourceManager.GetString("tabbar_products_title", resourceCulture);
            }
        }
        
        public static string tabbar_profile_title {
            get {
                return ResourceManager.GetString("tabbar_profile_title", resourceCulture);
            }
        }
        
        public static string tabbar_welcome_title {
            get {
                return ResourceManager.GetString("tabbar_welcome_title", resourceCulture);
            }
        }
        
        public static string third_party_clause_info {
            get {
                return ResourceManager.GetString("third_party_clause_info", resourceCulture);
            }
        }
        
        public static string transaction_search_empty {
            get {
                return ResourceManager.GetString("transaction_search_empty", resourceCulture);
            }
        }
        
        public static string transaction_search_error {
            get {
                return ResourceManager.GetString("transaction_search_error", resourceCulture);
            }
        }
        
        public static string transaction_search_hint {
            get {
                return ResourceManager.GetString("transaction_search_hint", resourceCulture);
            }
        }
        
        public static string transaction_status_canceled {
            get {
                return ResourceManager.GetString("transaction_status_canceled", resourceCulture);
            }
        }
        
        public static string transaction_status_processed {
            get {
                return ResourceManager.GetString("transaction_status_processed", resourceCulture);
            }
        }
        
        public static string transaction_status_signed {
            get {
                return ResourceManager.GetString("transaction_status_signed", resourceCulture);
            }
        }
        
        public static string transaction_status_unsigned {
            get {
                return ResourceManager.GetString("transaction_status_unsigned", resourceCulture);
            }
        }
        
        public static string transfer_amount {
            get {
                return ResourceManager.GetString("transfer_amount", resourceCulture);
            }
        }
        
        public static string transfer_amount_confirmation {
            get {
                return ResourceManager.GetString("transfer_amount_confirmation", resourceCulture);
            }
        }
        
        public static string transfer_amount_placeholder {
            get {
                return ResourceManager.GetString("transfer_amount_placeholder", resourceCulture);
            }
        }
        
        public static string transfer_confirm {
            get {
                return ResourceManager.GetString("transfer_confirm", resourceCulture);
            }
        }
        
        public static string transfer_confirmation_another {
            get {
                return ResourceManager.GetString("transfer_confirmation_another", resourceCulture);
            }
        }
        
        public static string transfer_confirmation_header_label {
            get {
                return ResourceManager.GetString("transfer_confirmation_header_label", resourceCulture);
            }
        }
        
        public static string transfer_confirmation_header_label_saved {
            get {
                return ResourceManager.GetString("transfer_confirmation_header_label_saved", resourceCulture);
            }
        }
        
        public static string transfer_confirmation_ready {
            get {
                return ResourceManager.GetString("transfer_confirmation_ready", resourceCulture);
            }
        }
        
        public static string transfer_delete_confirmation {
            get {
                return ResourceManager.GetString("transfer_delete_confirmation", resourceCulture);
            }
        }
        
        public static string transfer_exception_result_code {
            get {
                return ResourceManager.GetString("transfer_exception_result_code", resourceCulture);
            }
        }
        
        public static string transfer_exception_stored_transfer {
            get {
                return ResourceManager.GetString("transfer_exception_stored_transfer", resourceCulture);
            }
        }
        
        public static string transfer_execution_date_default_value {
            get {
                return ResourceManager.GetString("transfer_execution_date_default_value", resourceCulture);
            }
        }
        
        public static string transfer_execution_date_label {
            get {
                return ResourceManager.GetString("transfer_execution_date_label", resourceCulture);
            }
        }
        
        public static string transfer_execution_date_page_title {
            get {
                return ResourceManager.GetString("transfer_execution_date_page_title", resourceCulture);
            }
        }
        
        public static string transfer_failed {
            get {
                return ResourceManager.GetString("transfer_failed", resourceCulture);
            }
        }
        
        public static string transfer_failed_check_limits {
            get {
                return ResourceManager.GetString("transfer_failed_check_limits", resourceCulture);
            }
        }
        
        public static string transfer_failed_fallback_web {
            get {
                return ResourceManager.GetString("transfer_failed_fallback_web", resourceCulture);
            }
        }
        
        public static string transfer_failed_limit_reached_no_ucr {
            get {
                return ResourceManager.GetString("transfer_failed_limit_reached_no_ucr", resourceCulture);
            }
        }
        
        public static string transfer_failed_limit_reached_no_ucr_remaining {
            get {
                return ResourceManager.GetString("transfer_failed_limit_reached_no_ucr_remaining", resourceCulture);
            }
        }
    }
}

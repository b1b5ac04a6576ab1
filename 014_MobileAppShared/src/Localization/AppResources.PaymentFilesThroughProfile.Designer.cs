namespace MobileApp.Shared.Localization {
    public partial class AppResources {
        
        public static string paymentfiles_paymentfiles_status_readytoprocess {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_readytoprocess", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_status_signedinsufficient {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_signedinsufficient", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_status_signedsufficient {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_signedsufficient", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_status_unsigned {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_unsigned", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_status_waitforpayinginslip {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_waitforpayinginslip", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_to_execute_line {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_to_execute_line", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_to_execute_title {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_to_execute_title", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_to_partly_sign_line {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_to_partly_sign_line", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_to_partly_sign_title {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_to_partly_sign_title", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_to_sign_line1 {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_to_sign_line1", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_to_sign_line2 {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_to_sign_line2", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_to_sign_title {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_to_sign_title", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_type_directdebits {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_type_directdebits", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_type_transfers {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_type_transfers", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_waiting_for_signature_line {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_waiting_for_signature_line", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfiles_waiting_for_signature_title {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_waiting_for_signature_title", resourceCulture);
            }
        }
        
        public static string paymentfiles_search_advanced_all {
            get {
                return ResourceManager.GetString("paymentfiles_search_advanced_all", resourceCulture);
            }
        }
        
        public static string paymentfiles_search_empty {
            get {
                return ResourceManager.GetString("paymentfiles_search_empty", resourceCulture);
            }
        }
        
        public static string paymentfiles_search_error {
            get {
                return ResourceManager.GetString("paymentfiles_search_error", resourceCulture);
            }
        }
        
        public static string paymentfiles_search_errors {
            get {
                return ResourceManager.GetString("paymentfiles_search_errors", resourceCulture);
            }
        }
        
        public static string paymentfiles_search_history {
            get {
                return ResourceManager.GetString("paymentfiles_search_history", resourceCulture);
            }
        }
        
        public static string paymentfiles_search_in_progress {
            get {
                return ResourceManager.GetString("paymentfiles_search_in_progress", resourceCulture);
            }
        }
        
        public static string paymentfiles_search_to_execute {
            get {
                return ResourceManager.GetString("paymentfiles_search_to_execute", resourceCulture);
            }
        }
        
        public static string paymentfiles_search_to_sign {
            get {
                return ResourceManager.GetString("paymentfiles_search_to_sign", resourceCulture);
            }
        }
        
        public static string paymentfiles_selected {
            get {
                return ResourceManager.GetString("paymentfiles_selected", resourceCulture);
            }
        }
        
        public static string paymentfiles_sign_confirmed {
            get {
                return ResourceManager.GetString("paymentfiles_sign_confirmed", resourceCulture);
            }
        }
        
        public static string paymentfiles_sign_confirmed_single {
            get {
                return ResourceManager.GetString("paymentfiles_sign_confirmed_single", resourceCulture);
            }
        }
        
        public static string paymentfiles_sign_title {
            get {
                return ResourceManager.GetString("paymentfiles_sign_title", resourceCulture);
            }
        }
        
        public static string paymentfiles_subset_detail_info_page_title {
            get {
                return ResourceManager.GetString("paymentfiles_subset_detail_info_page_title", resourceCulture);
            }
        }
        
        public static string paymentfiles_subset_detail_page_title {
            get {
                return ResourceManager.GetString("paymentfiles_subset_detail_page_title", resourceCulture);
            }
        }
        
        public static string permission_action {
            get {
                return ResourceManager.GetString("permission_action", resourceCulture);
            }
        }
        
        public static string permission_description {
            get {
                return ResourceManager.GetString("permission_description", resourceCulture);
            }
        }
        
        public static string permission_group_title {
            get {
                return ResourceManager.GetString("permission_group_title", resourceCulture);
            }
        }
        
        public static string permission_info_end {
            get {
                return ResourceManager.GetString("permission_info_end", resourceCulture);
            }
        }
        
        public static string permission_sign_title {
            get {
                return ResourceManager.GetString("permission_sign_title", resourceCulture);
            }
        }
        
        public static string permission_title {
            get {
                return ResourceManager.GetString("permission_title", resourceCulture);
            }
        }
        
        public static string pin_request_confirmation {
            get {
                return ResourceManager.GetString("pin_request_confirmation", resourceCulture);
            }
        }
        
        public static string pin_requested {
            get {
                return ResourceManager.GetString("pin_requested", resourceCulture);
            }
        }
        
        public static string profile_app_info_account_number {
            get {
                return ResourceManager.GetString("profile_app_info_account_number", resourceCulture);
            }
        }
        
        public static string profile_app_info_app_version {
            get {
                return ResourceManager.GetString("profile_app_info_app_version", resourceCulture);
            }
        }
        
        public static string profile_app_info_build_date {
            get {
                return ResourceManager.GetString("profile_app_info_build_date", resourceCulture);
            }
        }
        
        public static string profile_app_info_build_machine {
            get {
                return ResourceManager.GetString("profile_app_info_build_machine", resourceCulture);
            }
        }
        
        public static string profile_app_info_build_user {
            get {
                return ResourceManager.GetString("profile_app_info_build_user", resourceCulture);
            }
        }
        
        public static string profile_app_info_card_number {
            get {
                return ResourceManager.GetString("profile_app_info_card_number", resourceCulture);
            }
        }
        
        public static string profile_app_info_installation_number {
            get {
                return ResourceManager.GetString("profile_app_info_installation_number", resourceCulture);
            }
        }
        
        public static string profile_app_info_os_version {
            get {
                return ResourceManager.GetString("profile_app_info_os_version", resourceCulture);
            }
        }
        
        public static string profile_app_info_page_title {
            get {
                return ResourceManager.GetString("profile_app_info_page_title", resourceCulture);
            }
        }
        
        public static string profile_app_info_session_id {
            get {
                return ResourceManager.GetString("profile_app_info_session_id", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_detail_beneficiary {
            get {
                return ResourceManager.GetString("profile_beneficiaries_detail_beneficiary", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_detail_edit {
            get {
                return ResourceManager.GetString("profile_beneficiaries_detail_edit", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_detail_page_title {
            get {
                return ResourceManager.GetString("profile_beneficiaries_detail_page_title", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_detail_transfer {
            get {
                return ResourceManager.GetString("profile_beneficiaries_detail_transfer", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_detail_trusted_beneficiary {
            get {
                return ResourceManager.GetString("profile_beneficiaries_detail_trusted_beneficiary", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_list_empty_text {
            get {
                return ResourceManager.GetString("profile_beneficiaries_list_empty_text", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_list_page_title {
            get {
                return ResourceManager.GetString("profile_beneficiaries_list_page_title", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_list_search_account_number_label {
            get {
                return ResourceManager.GetString("profile_beneficiaries_list_search_account_number_label", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_list_search_name_label {
            get {
                return ResourceManager.GetString("profile_beneficiaries_list_search_name_label", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_saved {
            get {
                return ResourceManager.GetString("profile_beneficiaries_saved", resourceCulture);
            }
        }
        
        public static string profile_beneficiaries_saved_existing {
            get {
                return ResourceManager.GetString("profile_beneficiaries_saved_existing", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_add_page_title {
            get {
                return ResourceManager.GetString("profile_beneficiary_add_page_title", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_add_save {
            get {
                return ResourceManager.GetString("profile_beneficiary_add_save", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_delete_accept {
            get {
                return ResourceManager.GetString("profile_beneficiary_delete_accept", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_delete_cancel {
            get {
                return ResourceManager.GetString("profile_beneficiary_delete_cancel", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_delete_description {
            get {
                return ResourceManager.GetString("profile_beneficiary_delete_description", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_delete_title {
            get {
                return ResourceManager.GetString("profile_beneficiary_delete_title", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_detail_account_number {
            get {
                return ResourceManager.GetString("profile_beneficiary_detail_account_number", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_detail_address {
            get {
                return ResourceManager.GetString("profile_beneficiary_detail_address", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_detail_bic_swift {
            get {
                return ResourceManager.GetString("profile_beneficiary_detail_bic_swift", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_detail_city {
            get {
                return ResourceManager.GetString("profile_beneficiary_detail_city", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_detail_country {
            get {
                return ResourceManager.GetString("profile_beneficiary_detail_country", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_detail_personal {
            get {
                return ResourceManager.GetString("profile_beneficiary_detail_personal", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_detail_statement {
            get {
                return ResourceManager.GetString("profile_beneficiary_detail_statement", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_detail_street {
            get {
                return ResourceManager.GetString("profile_beneficiary_detail_street", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_detail_zip_code {
            get {
                return ResourceManager.GetString("profile_beneficiary_detail_zip_code", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_account_number {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_account_number", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_address {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_address", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_bic_swift {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_bic_swift", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_city {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_city", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_country {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_country", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_name {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_name", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_name_error {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_name_error", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_page_title {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_page_title", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_personal {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_personal", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_postal_code {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_postal_code", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_save {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_save", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_statement {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_statement", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_street {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_street", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_trusted_beneficiary {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_trusted_beneficiary", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_trusted_beneficiary_description {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_trusted_beneficiary_description", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_edit_trusted_save_as_trusted_beneficiary_description {
            get {
                return ResourceManager.GetString("profile_beneficiary_edit_trusted_save_as_trusted_beneficiary_description", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_search_results {
            get {
                return ResourceManager.GetString("profile_beneficiary_search_results", resourceCulture);
            }
        }
        
        public static string profile_beneficiary_sign_confirmation {
            get {
                return ResourceManager.GetString("profile_beneficiary_sign_confirmation", resourceCulture);
            }
        }
        
        public static string profile_biometrics_confirm {
            get {
                return ResourceManager.GetString("profile_biometrics_confirm", resourceCulture);
            }
        }
        
        public static string profile_biometrics_description {
            get {
                return ResourceManager.GetString("profile_biometrics_description", resourceCulture);
            }
        }
        
        public static string profile_biometrics_enable_sign_page_title {
            get {
                return ResourceManager.GetString("profile_biometrics_enable_sign_page_title", resourceCulture);
            }
        }
        
        public static string profile_biometrics_face_id {
            get {
                return ResourceManager.GetString("profile_biometrics_face_id", resourceCulture);
            }
        }
        
        public static string profile_biometrics_face_recognition {
            get {
                return ResourceManager.GetString("profile_biometrics_face_recognition", resourceCulture);
            }
        }
        
        public static string profile_biometrics_finger_recognition {
            get {
                return ResourceManager.GetString("profile_biometrics_finger_recognition", resourceCulture);
            }
        }
        
        public static string profile_biometrics_info {
            get {
                return ResourceManager.GetString("profile_biometrics_info", resourceCulture);
            }
        }
        
        public static string profile_biometrics_not_available_message {
            get {
                return ResourceManager.GetString("profile_biometrics_not_available_message", resourceCulture);
            }
        }
        
        public static string profile_biometrics_not_available_title {
            get {
                return ResourceManager.GetString("profile_biometrics_not_available_title", resourceCulture);
            }
        }
        
        public static string profile_biometrics_page_title_android {
            get {
                return ResourceManager.GetString("profile_biometrics_page_title_android", resourceCulture);
            }
        }
        
        public static string profile_biometrics_page_title_ios {
            get {
                return ResourceManager.GetString("profile_biometrics_page_title_ios", resourceCulture);
            }
        }
        
        public static string profile_biometrics_touch_id {
            get {
                return ResourceManager.GetString("profile_biometrics_touch_id", resourceCulture);
            }
        }
        
        public static string profile_block_installation_confirm {
            get {
                return ResourceManager.GetString("profile_block_installation_confirm", resourceCulture);
            }
        }
        
        public static string profile_block_installation_description {
            get {
                return ResourceManager.GetString("profile_block_installation_description", resourceCulture);
            }
        }
        
        public static string profile_block_installation_page_title {
            get {
                return ResourceManager.GetString("profile_block_installation_page_title", resourceCulture);
            }
        }
        
        public static string profile_change_pin_sign_new {
            get {
                return ResourceManager.GetString("profile_change_pin_sign_new", resourceCulture);
            }
        }
        
        public static string profile_change_pin_sign_old {
            get {
                return ResourceManager.GetString("profile_change_pin_sign_old", resourceCulture);
            }
        }
        
        public static string profile_change_pin_sign_page_title {
            get {
                return ResourceManager.GetString("profile_change_pin_sign_page_title", resourceCulture);
            }
        }
        
        public static string profile_change_pin_sign_repeat_new {
            get {
                return ResourceManager.GetString("profile_change_pin_sign_repeat_new", resourceCulture);
            }
        }
        
        public static string profile_communication_preferences_updated {
            get {
                return ResourceManager.GetString("profile_communication_preferences_updated", resourceCulture);
            }
        }
        
        public static string profile_fraud_block_confirmation_description_1 {
            get {
                return ResourceManager.GetString("profile_fraud_block_confirmation_description_1", resourceCulture);
            }
        }
        
        public static string profile_fraud_block_confirmation_description_2 {
            get {
                return ResourceManager.GetString("profile_fraud_block_confirmation_description_2", resourceCulture);
            }
        }
        
        public static string profile_fraud_block_confirmation_login {
            get {
                return ResourceManager.GetString("profile_fraud_block_confirmation_login", resourceCulture);
            }
        }
        
        public static string profile_fraud_block_confirmation_title {
            get {
                return ResourceManager.GetString("profile_fraud_block_confirmation_title", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_bottom_sheet_button_cancel {
            get {
                return ResourceManager.GetString("profile_fraud_info_bottom_sheet_button_cancel", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_bottom_sheet_button_confirm {
            get {
                return ResourceManager.GetString("profile_fraud_info_bottom_sheet_button_confirm", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_bottom_sheet_description {
            get {
                return ResourceManager.GetString("profile_fraud_info_bottom_sheet_description", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_bottom_sheet_title {
            get {
                return ResourceManager.GetString("profile_fraud_info_bottom_sheet_title", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_card_block_description {
            get {
                return ResourceManager.GetString("profile_fraud_info_card_block_description", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_card_block_title {
            get {
                return ResourceManager.GetString("profile_fraud_info_card_block_title", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_confirm {
            get {
                return ResourceManager.GetString("profile_fraud_info_confirm", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_description {
            get {
                return ResourceManager.GetString("profile_fraud_info_description", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_description_mobile {
            get {
                return ResourceManager.GetString("profile_fraud_info_description_mobile", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_description_online {
            get {
                return ResourceManager.GetString("profile_fraud_info_description_online", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_description_other {
            get {
                return ResourceManager.GetString("profile_fraud_info_description_other", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_description_payconiq {
            get {
                return ResourceManager.GetString("profile_fraud_info_description_payconiq", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_description_payment_methods {
            get {
                return ResourceManager.GetString("profile_fraud_info_description_payment_methods", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_title {
            get {
                return ResourceManager.GetString("profile_fraud_info_title", resourceCulture);
            }
        }
        
        public static string profile_fraud_info_warning {
            get {
                return ResourceManager.GetString("profile_fraud_info_warning", resourceCulture);
            }
        }
        
        public static string profile_instant_payment_confirm {
            get {
                return ResourceManager.GetString("profile_instant_payment_confirm", resourceCulture);
            }
        }
        
        public static string profile_instant_payment_description {
            get {
                return ResourceManager.GetString("profile_instant_payment_description", resourceCulture);
            }
        }
        
        public static string profile_instant_payment_enable_sign_page_title {
            get {
                return ResourceManager.GetString("profile_instant_payment_enable_sign_page_title", resourceCulture);
            }
        }
        
        public static string profile_instant_payment_error {
            get {
                return ResourceManager.GetString("profile_instant_payment_error", resourceCulture);
            }
        }
        
        public static string profile_instant_payment_go_to_website {
            get {
                return ResourceManager.GetString("profile_instant_payment_go_to_website", resourceCulture);
            }
        }
        
        public static string profile_instant_payment_info {
            get {
                return ResourceManager.GetString("profile_instant_payment_info", resourceCulture);
            }
        }
        
        public static string profile_instant_payment_more_info {
            get {
                return ResourceManager.GetString("profile_instant_payment_more_info", resourceCulture);
            }
        }
        
        public static string profile_instant_payment_page_title {
            get {
                return ResourceManager.GetString("profile_instant_payment_page_title", resourceCulture);
            }
        }
        
        public static string profile_instant_payment_toggle_description {
            get {
                return ResourceManager.GetString("profile_instant_payment_toggle_description", resourceCulture);
            }
        }
        
        public static string profile_legal_info_copyright {
            get {
                return ResourceManager.GetString("profile_legal_info_copyright", resourceCulture);
            }
        }
        
        public static string profile_legal_info_general_regulations_transactions {
            get {
                return ResourceManager.GetString("profile_legal_info_general_regulations_transactions", resourceCulture);
            }
        }
        
        public static string profile_legal_info_legal_declaration {
            get {
                return ResourceManager.GetString("profile_legal_info_legal_declaration", resourceCulture);
            }
        }
        
        public static string profile_legal_info_open_source {
            get {
                return ResourceManager.GetString("profile_legal_info_open_source", resourceCulture);
            }
        }
        
        public static string profile_legal_info_page_title {
            get {
                return ResourceManager.GetString("profile_legal_info_page_title", resourceCulture);
            }
        }
        
        public static string profile_legal_info_privacy_and_cookie {
            get {
                return ResourceManager.GetString("profile_legal_info_privacy_and_cookie", resourceCulture);
            }
        }
        
        public static string profile_legal_info_privacy_statement {
            get {
                return ResourceManager.GetString("profile_legal_info_privacy_statement", resourceCulture);
            }
        }
        
        public static string profile_legal_info_regulations_online_mobile {
            get {
                return ResourceManager.GetString("profile_legal_info_regulations_online_mobile", resourceCulture);
            }
        }
        
        public static string profile_limits_amount_left {
            get {
                return ResourceManager.GetString("profile_limits_amount_left", resourceCulture);
            }
        }
        
        public static string profile_limits_daily_limit {
            get {
                return ResourceManager.GetString("profile_limits_daily_limit", resourceCulture);
            }
        }
        
        public static string profile_limits_daily_limit_mobile {
            get {
                return ResourceManager.GetString("profile_limits_daily_limit_mobile", resourceCulture);
            }
        }
        
        public static string profile_limits_daily_limit_professional {
            get {
                return ResourceManager.GetString("profile_limits_daily_limit_professional", resourceCulture);
            }
        }
        
        public static string profile_limits_info {
            get {
                return ResourceManager.GetString("profile_limits_info", resourceCulture);
            }
        }
        
        public static string profile_limits_other_beneficiaries {
            get {
                return ResourceManager.GetString("profile_limits_other_beneficiaries", resourceCulture);
            }
        }
        
        public static string profile_limits_page_title {
            get {
                return ResourceManager.GetString("profile_limits_page_title", resourceCulture);
            }
        }
        
        public static string profile_limits_safe_signing {
            get {
                return ResourceManager.GetString("profile_limits_safe_signing", resourceCulture);
            }
        }
        
        public static string profile_limits_safe_signing_info {
            get {
                return ResourceManager.GetString("profile_limits_safe_signing_info", resourceCulture);
            }
        }
        
        public static string profile_limits_temporary_limit {
            get {
                return ResourceManager.GetString("profile_limits_temporary_limit", resourceCulture);
            }
        }
        
        public static string profile_limits_temporary_limit_end_date {
            get {
                return ResourceManager.GetString("profile_limits_temporary_limit_end_date", resourceCulture);
            }
        }
        
        public static string profile_limits_title_pin {
            get {
                return ResourceManager.GetString("profile_limits_title_pin", resourceCulture);
            }
        }
        
        public static string profile_limits_title_sca {
            get {
                return ResourceManager.GetString("profile_limits_title_sca", resourceCulture);
            }
        }
        
        public static string profile_limits_to_office {
            get {
                return ResourceManager.GetString("profile_limits_to_office", resourceCulture);
            }
        }
        
        public static string profile_limits_trusted_beneficiaries {
            get {
                return ResourceManager.GetString("profile_limits_trusted_beneficiaries", resourceCulture);
            }
        }
        
        public static string profile_overview_section_general {
            get {
                return ResourceManager.GetString("profile_overview_section_general", resourceCulture);
            }
        }
        
        public static string profile_overview_section_general_app_info {
            get {
                return ResourceManager.GetString("profile_overview_section_general_app_info", resourceCulture);
            }
        }
        
        public static string profile_overview_section_general_legal {
            get {
                return ResourceManager.GetString("profile_overview_section_general_legal", resourceCulture);
            }
        }
        
        public static string profile_overview_section_general_rate {
            get {
                return ResourceManager.GetString("profile_overview_section_general_rate", resourceCulture);
            }
        }
        
        public static string profile_overview_section_payments {
            get {
                return ResourceManager.GetString("profile_overview_section_payments", resourceCulture);
            }
        }
        
        public static string profile_overview_section_payments_instant_payments {
            get {
                return ResourceManager.GetString("profile_overview_section_payments_instant_payments", resourceCulture);
            }
        }
        
        public static string profile_overview_section_payments_limits {
            get {
                return ResourceManager.GetString("profile_overview_section_payments_limits", resourceCulture);
            }
        }
        
        public static string profile_overview_section_personal {
            get {
                return ResourceManager.GetString("profile_overview_section_personal", resourceCulture);
            }
        }
        
        public static string profile_overview_section_personal_beneficiaries {
            get {
                return ResourceManager.GetString("profile_overview_section_personal_beneficiaries", resourceCulture);
            }
        }
        
        public static string profile_overview_section_personal_communication {
            get {
                return ResourceManager.GetString("profile_overview_section_personal_communication", resourceCulture);
            }
        }
        
        public static string profile_overview_section_personal_family {
            get {
                return ResourceManager.GetString("profile_overview_section_personal_family", resourceCulture);
            }
        }
        
        public static string profile_overview_section_personal_personal_data {
            get {
                return ResourceManager.GetString("profile_overview_section_personal_personal_data", resourceCulture);
            }
        }
        
        public static string profile_overview_section_security {
            get {
                return ResourceManager.GetString("profile_overview_section_security", resourceCulture);
            }
        }
        
        public static string profile_overview_section_security_biometrics_android {
            get {
                return ResourceManager.GetString("profile_overview_section_security_biometrics_android", resourceCulture);
            }
        }
        
        public static string profile_overview_section_security_biometrics_ios {
            get {
                return ResourceManager.GetString("profile_overview_section_security_biometrics_ios", resourceCulture);
            }
        }
        
        public static string profile_overview_section_security_block_installation {
            get {
                return ResourceManager.GetString("profile_overview_section_security_block_installation", resourceCulture);
            }
        }
        
        public static string profile_overview_section_security_change_pin_code {
            get {
                return ResourceManager.GetString("profile_overview_section_security_change_pin_code", resourceCulture);
            }
        }
        
        public static string profile_overview_section_security_fraud {
            get {
                return ResourceManager.GetString("profile_overview_section_security_fraud", resourceCulture);
            }
        }
        
        public static string profile_overview_section_security_fraud_description {
            get {
                return ResourceManager.GetString("profile_overview_section_security_fraud_description", resourceCulture);
            }
        }
        
        public static string profile_personal_data_address {
            get {
                return ResourceManager.GetString("profile_personal_data_address", resourceCulture);
            }
        }
        
        public static string profile_personal_data_cell_phone_number {
            get {
                return ResourceManager.GetString("profile_personal_data_cell_phone_number", resourceCulture);
            }
        }
        
        public static string profile_personal_data_change_avatar {
            get {
                return ResourceManager.GetString("profile_personal_data_change_avatar", resourceCulture);
            }
        }
        
        public static string profile_personal_data_change_photo {
            get {
                return ResourceManager.GetString("profile_personal_data_change_photo", resourceCulture);
            }
        }
        
        public static string profile_personal_data_choose_photo {
            get {
                return ResourceManager.GetString("profile_personal_data_choose_photo", resourceCulture);
            }
        }
        
        public static string profile_personal_data_delete_account {
            get {
                return ResourceManager.GetString("profile_personal_data_delete_account", resourceCulture);
            }
        }
        
        public static string profile_personal_data_email {
            get {
                return ResourceManager.GetString("profile_personal_data_email", resourceCulture);
            }
        }
        
        public static string profile_personal_data_identity_data {
            get {
                return ResourceManager.GetString("profile_personal_data_identity_data", resourceCulture);
            }
        }
        
        public static string profile_personal_data_info_contact_office {
            get {
                return ResourceManager.GetString("profile_personal_data_info_contact_office", resourceCulture);
            }
        }
        
        public static string profile_personal_data_info_description {
            get {
                return ResourceManager.GetString("profile_personal_data_info_description", resourceCulture);
            }
        }
        
        public static string profile_personal_data_marital_status {
            get {
                return ResourceManager.GetString("profile_personal_data_marital_status", resourceCulture);
            }
        }
        
        public static string profile_personal_data_name {
            get {
                return ResourceManager.GetString("profile_personal_data_name", resourceCulture);
            }
        }
        
        public static string profile_personal_data_page_title {
            get {
                return ResourceManager.GetString("profile_personal_data_page_title", resourceCulture);
            }
        }
        
        public static string profile_personal_data_phone_number {
            get {
                return ResourceManager.GetString("profile_personal_data_phone_number", resourceCulture);
            }
        }
        
        public static string profile_private {
            get {
                return ResourceManager.GetString("profile_private", resourceCulture);
            }
        }
        
        public static string profile_professional {
            get {
                return ResourceManager.GetString("profile_professional", resourceCulture);
            }
        }
        
        public static string profile_update_cell_phone_number_label {
            get {
                return ResourceManager.GetString("profile_update_cell_phone_number_label", resourceCulture);
            }
        }
        
        public static string profile_update_cell_phone_number_page_title {
            get {
                return ResourceManager.GetString("profile_update_cell_phone_number_page_title", resourceCulture);
            }
        }
        
        public static string profile_update_email_label {
            get {
                return ResourceManager.GetString("profile_update_email_label", resourceCulture);
            }
        }
    }
}

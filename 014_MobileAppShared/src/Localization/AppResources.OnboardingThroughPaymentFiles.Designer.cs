namespace MobileApp.Shared.Localization
{
    public partial class AppResources {

        public static string onboarding_registration_step_checks {
            get {
                return ResourceManager.GetString("onboarding_registration_step_checks", resourceCulture);
            }
        }

        public static string onboarding_registration_step_mobile {
            get {
                return ResourceManager.GetString("onboarding_registration_step_mobile", resourceCulture);
            }
        }

        public static string onboarding_registration_step_office {
            get {
                return ResourceManager.GetString("onboarding_registration_step_office", resourceCulture);
            }
        }

        public static string onboarding_registration_step_personal_data {
            get {
                return ResourceManager.GetString("onboarding_registration_step_personal_data", resourceCulture);
            }
        }

        public static string onboarding_registration_title {
            get {
                return ResourceManager.GetString("onboarding_registration_title", resourceCulture);
            }
        }

        public static string onboarding_remote_office {
            get {
                return ResourceManager.GetString("onboarding_remote_office", resourceCulture);
            }
        }

        public static string onboarding_remote_office_description {
            get {
                return ResourceManager.GetString("onboarding_remote_office_description", resourceCulture);
            }
        }

        public static string onboarding_repeat_security_code {
            get {
                return ResourceManager.GetString("onboarding_repeat_security_code", resourceCulture);
            }
        }

        public static string onboarding_search_office {
            get {
                return ResourceManager.GetString("onboarding_search_office", resourceCulture);
            }
        }

        public static string onboarding_select_this_office {
            get {
                return ResourceManager.GetString("onboarding_select_this_office", resourceCulture);
            }
        }

        public static string onboarding_set_security_code {
            get {
                return ResourceManager.GetString("onboarding_set_security_code", resourceCulture);
            }
        }

        public static string onboarding_start_registration {
            get {
                return ResourceManager.GetString("onboarding_start_registration", resourceCulture);
            }
        }

        public static string onboarding_taxable_outside_belgium {
            get {
                return ResourceManager.GetString("onboarding_taxable_outside_belgium", resourceCulture);
            }
        }

        public static string onboarding_taxable_outside_belgium_info {
            get {
                return ResourceManager.GetString("onboarding_taxable_outside_belgium_info", resourceCulture);
            }
        }

        public static string onboarding_underage {
            get {
                return ResourceManager.GetString("onboarding_underage", resourceCulture);
            }
        }

        public static string onboarding_underage_info {
            get {
                return ResourceManager.GetString("onboarding_underage_info", resourceCulture);
            }
        }

        public static string onboarding_united_states {
            get {
                return ResourceManager.GetString("onboarding_united_states", resourceCulture);
            }
        }

        public static string onboarding_us_person {
            get {
                return ResourceManager.GetString("onboarding_us_person", resourceCulture);
            }
        }

        public static string onboarding_us_person_info {
            get {
                return ResourceManager.GetString("onboarding_us_person_info", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_irs {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_irs", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_irs_website {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_irs_website", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_nationality_if {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_nationality_if", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_or {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_or", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_resident {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_resident", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_substantial_presence_test {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_substantial_presence_test", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_you_are_resident {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_you_are_resident", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_you_are_resident_if_1 {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_you_are_resident_if_1", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_you_are_resident_if_2 {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_you_are_resident_if_2", resourceCulture);
            }
        }

        public static string onboarding_us_person_info_you_have_nationality {
            get {
                return ResourceManager.GetString("onboarding_us_person_info_you_have_nationality", resourceCulture);
            }
        }

        public static string onboarding_us_person_when {
            get {
                return ResourceManager.GetString("onboarding_us_person_when", resourceCulture);
            }
        }

        public static string onboarding_welcome {
            get {
                return ResourceManager.GetString("onboarding_welcome", resourceCulture);
            }
        }

        public static string onboarding_welcome_text {
            get {
                return ResourceManager.GetString("onboarding_welcome_text", resourceCulture);
            }
        }

        public static string onboarding_yes_to_all {
            get {
                return ResourceManager.GetString("onboarding_yes_to_all", resourceCulture);
            }
        }

        public static string overview_greeting {
            get {
                return ResourceManager.GetString("overview_greeting", resourceCulture);
            }
        }

        public static string password_validation_error_different_repetition {
            get {
                return ResourceManager.GetString("password_validation_error_different_repetition", resourceCulture);
            }
        }

        public static string password_validation_error_identical_to_old {
            get {
                return ResourceManager.GetString("password_validation_error_identical_to_old", resourceCulture);
            }
        }

        public static string password_validation_error_not_strong_enough {
            get {
                return ResourceManager.GetString("password_validation_error_not_strong_enough", resourceCulture);
            }
        }

        public static string password_validation_error_too_short {
            get {
                return ResourceManager.GetString("password_validation_error_too_short", resourceCulture);
            }
        }

        public static string payconiq {
            get {
                return ResourceManager.GetString("payconiq", resourceCulture);
            }
        }

        public static string payconiq_enrollment_message {
            get {
                return ResourceManager.GetString("payconiq_enrollment_message", resourceCulture);
            }
        }

        public static string payconiq_enrollment_message_1 {
            get {
                return ResourceManager.GetString("payconiq_enrollment_message_1", resourceCulture);
            }
        }

        public static string payconiq_enrollment_message_2 {
            get {
                return ResourceManager.GetString("payconiq_enrollment_message_2", resourceCulture);
            }
        }

        public static string payconiq_enrollment_message_3 {
            get {
                return ResourceManager.GetString("payconiq_enrollment_message_3", resourceCulture);
            }
        }

        public static string payconiq_enrollment_message_4 {
            get {
                return ResourceManager.GetString("payconiq_enrollment_message_4", resourceCulture);
            }
        }

        public static string payconiq_enrollment_message_5 {
            get {
                return ResourceManager.GetString("payconiq_enrollment_message_5", resourceCulture);
            }
        }

        public static string payconiq_enrollment_message_link {
            get {
                return ResourceManager.GetString("payconiq_enrollment_message_link", resourceCulture);
            }
        }

        public static string payconiq_enrollment_message_link_text {
            get {
                return ResourceManager.GetString("payconiq_enrollment_message_link_text", resourceCulture);
            }
        }

        public static string payconiq_enrollment_select_bank_account_text {
            get {
                return ResourceManager.GetString("payconiq_enrollment_select_bank_account_text", resourceCulture);
            }
        }

        public static string payconiq_enrollment_success {
            get {
                return ResourceManager.GetString("payconiq_enrollment_success", resourceCulture);
            }
        }

        public static string payconiq_enrollment_title {
            get {
                return ResourceManager.GetString("payconiq_enrollment_title", resourceCulture);
            }
        }

        public static string payconiq_select_account_page_title {
            get {
                return ResourceManager.GetString("payconiq_select_account_page_title", resourceCulture);
            }
        }

        public static string paying_no_to_sign {
            get {
                return ResourceManager.GetString("paying_no_to_sign", resourceCulture);
            }
        }

        public static string paying_no_transactions_to_sign {
            get {
                return ResourceManager.GetString("paying_no_transactions_to_sign", resourceCulture);
            }
        }

        public static string paying_outgoing_transfer {
            get {
                return ResourceManager.GetString("paying_outgoing_transfer", resourceCulture);
            }
        }

        public static string paying_paymentfile {
            get {
                return ResourceManager.GetString("paying_paymentfile", resourceCulture);
            }
        }

        public static string paying_paymentfiles {
            get {
                return ResourceManager.GetString("paying_paymentfiles", resourceCulture);
            }
        }

        public static string paying_transfers {
            get {
                return ResourceManager.GetString("paying_transfers", resourceCulture);
            }
        }

        public static string paying_transfers_to_execute {
            get {
                return ResourceManager.GetString("paying_transfers_to_execute", resourceCulture);
            }
        }

        public static string paying_transfers_to_execute_description {
            get {
                return ResourceManager.GetString("paying_transfers_to_execute_description", resourceCulture);
            }
        }

        public static string paying_transfers_to_execute_title {
            get {
                return ResourceManager.GetString("paying_transfers_to_execute_title", resourceCulture);
            }
        }

        public static string paying_transfers_to_sign {
            get {
                return ResourceManager.GetString("paying_transfers_to_sign", resourceCulture);
            }
        }

        public static string paying_transfers_to_sign_description {
            get {
                return ResourceManager.GetString("paying_transfers_to_sign_description", resourceCulture);
            }
        }

        public static string paying_transfers_to_sign_title {
            get {
                return ResourceManager.GetString("paying_transfers_to_sign_title", resourceCulture);
            }
        }

        public static string paying_transfers_waiting_for_signature {
            get {
                return ResourceManager.GetString("paying_transfers_waiting_for_signature", resourceCulture);
            }
        }

        public static string paying_transfers_waiting_for_signature_description {
            get {
                return ResourceManager.GetString("paying_transfers_waiting_for_signature_description", resourceCulture);
            }
        }

        public static string paying_transfers_waiting_for_signature_title {
            get {
                return ResourceManager.GetString("paying_transfers_waiting_for_signature_title", resourceCulture);
            }
        }

        public static string payment_action_cancel {
            get {
                return ResourceManager.GetString("payment_action_cancel", resourceCulture);
            }
        }

        public static string payment_action_download {
            get {
                return ResourceManager.GetString("payment_action_download", resourceCulture);
            }
        }

        public static string payment_action_payconiq_open {
            get {
                return ResourceManager.GetString("payment_action_payconiq_open", resourceCulture);
            }
        }

        public static string payment_action_pom_open {
            get {
                return ResourceManager.GetString("payment_action_pom_open", resourceCulture);
            }
        }

        public static string payment_cancel_payment {
            get {
                return ResourceManager.GetString("payment_cancel_payment", resourceCulture);
            }
        }

        public static string payment_cancel_payment_confirmation {
            get {
                return ResourceManager.GetString("payment_cancel_payment_confirmation", resourceCulture);
            }
        }

        public static string payment_cancel_reception {
            get {
                return ResourceManager.GetString("payment_cancel_reception", resourceCulture);
            }
        }

        public static string payment_cancel_reception_confirmation {
            get {
                return ResourceManager.GetString("payment_cancel_reception_confirmation", resourceCulture);
            }
        }

        public static string payment_file_signing_status_fully_signed {
            get {
                return ResourceManager.GetString("payment_file_signing_status_fully_signed", resourceCulture);
            }
        }

        public static string payment_file_signing_status_fully_signed_but_not_executed {
            get {
                return ResourceManager.GetString("payment_file_signing_status_fully_signed_but_not_executed", resourceCulture);
            }
        }

        public static string payment_file_signing_status_partially_signed_multiple {
            get {
                return ResourceManager.GetString("payment_file_signing_status_partially_signed_multiple", resourceCulture);
            }
        }

        public static string payment_file_signing_status_partially_signed_single {
            get {
                return ResourceManager.GetString("payment_file_signing_status_partially_signed_single", resourceCulture);
            }
        }

        public static string payment_message_payconiq_default {
            get {
                return ResourceManager.GetString("payment_message_payconiq_default", resourceCulture);
            }
        }

        public static string payment_message_payconiq_download {
            get {
                return ResourceManager.GetString("payment_message_payconiq_download", resourceCulture);
            }
        }

        public static string payment_message_pom_default {
            get {
                return ResourceManager.GetString("payment_message_pom_default", resourceCulture);
            }
        }

        public static string payment_title_payconiq {
            get {
                return ResourceManager.GetString("payment_title_payconiq", resourceCulture);
            }
        }

        public static string payment_title_pom {
            get {
                return ResourceManager.GetString("payment_title_pom", resourceCulture);
            }
        }

        public static string paymentfiles_all {
            get {
                return ResourceManager.GetString("paymentfiles_all", resourceCulture);
            }
        }

        public static string paymentfiles_available_soon {
            get {
                return ResourceManager.GetString("paymentfiles_available_soon", resourceCulture);
            }
        }

        public static string paymentfiles_available_soon_action {
            get {
                return ResourceManager.GetString("paymentfiles_available_soon_action", resourceCulture);
            }
        }

        public static string paymentfiles_cannot_delete {
            get {
                return ResourceManager.GetString("paymentfiles_cannot_delete", resourceCulture);
            }
        }

        public static string paymentfiles_click_to_execute_info {
            get {
                return ResourceManager.GetString("paymentfiles_click_to_execute_info", resourceCulture);
            }
        }

        public static string paymentfiles_delete {
            get {
                return ResourceManager.GetString("paymentfiles_delete", resourceCulture);
            }
        }

        public static string paymentfiles_delete_confirm {
            get {
                return ResourceManager.GetString("paymentfiles_delete_confirm", resourceCulture);
            }
        }

        public static string paymentfiles_delete_confirm_multiple {
            get {
                return ResourceManager.GetString("paymentfiles_delete_confirm_multiple", resourceCulture);
            }
        }

        public static string paymentfiles_delete_info {
            get {
                return ResourceManager.GetString("paymentfiles_delete_info", resourceCulture);
            }
        }

        public static string paymentfiles_delete_info_multiple {
            get {
                return ResourceManager.GetString("paymentfiles_delete_info_multiple", resourceCulture);
            }
        }

        public static string paymentfiles_delete_title {
            get {
                return ResourceManager.GetString("paymentfiles_delete_title", resourceCulture);
            }
        }

        public static string paymentfiles_delete_title_multiple {
            get {
                return ResourceManager.GetString("paymentfiles_delete_title_multiple", resourceCulture);
            }
        }

        public static string paymentfiles_deleted {
            get {
                return ResourceManager.GetString("paymentfiles_deleted", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_control_sum {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_control_sum", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_costs {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_costs", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_createdby {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_createdby", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_description {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_description", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_goal_payment {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_goal_payment", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_memodate {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_memodate", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_name {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_name", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_page_title {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_page_title", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_priority {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_priority", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_reference {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_reference", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_status {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_status", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_total {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_total", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_type {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_type", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_type_payment {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_type_payment", resourceCulture);
            }
        }

        public static string paymentfiles_detail_info_type_processing {
            get {
                return ResourceManager.GetString("paymentfiles_detail_info_type_processing", resourceCulture);
            }
        }

        public static string paymentfiles_detail_page_title {
            get {
                return ResourceManager.GetString("paymentfiles_detail_page_title", resourceCulture);
            }
        }

        public static string paymentfiles_direct_debits_list_count {
            get {
                return ResourceManager.GetString("paymentfiles_direct_debits_list_count", resourceCulture);
            }
        }

        public static string paymentfiles_direct_debits_list_count_single {
            get {
                return ResourceManager.GetString("paymentfiles_direct_debits_list_count_single", resourceCulture);
            }
        }

        public static string paymentfiles_direct_debits_transfers_list_count {
            get {
                return ResourceManager.GetString("paymentfiles_direct_debits_transfers_list_count", resourceCulture);
            }
        }

        public static string paymentfiles_direct_debits_transfers_list_count_single {
            get {
                return ResourceManager.GetString("paymentfiles_direct_debits_transfers_list_count_single", resourceCulture);
            }
        }

        public static string paymentfiles_execute_confirm {
            get {
                return ResourceManager.GetString("paymentfiles_execute_confirm", resourceCulture);
            }
        }

        public static string paymentfiles_execute_confirmed {
            get {
                return ResourceManager.GetString("paymentfiles_execute_confirmed", resourceCulture);
            }
        }

        public static string paymentfiles_execute_confirmed_single {
            get {
                return ResourceManager.GetString("paymentfiles_execute_confirmed_single", resourceCulture);
            }
        }

        public static string paymentfiles_execute_info {
            get {
                return ResourceManager.GetString("paymentfiles_execute_info", resourceCulture);
            }
        }

        public static string paymentfiles_execute_title {
            get {
                return ResourceManager.GetString("paymentfiles_execute_title", resourceCulture);
            }
        }

        public static string paymentfiles_info_message {
            get {
                return ResourceManager.GetString("paymentfiles_info_message", resourceCulture);
            }
        }

        public static string paymentfiles_info_paymentfile_incoming_description {
            get {
                return ResourceManager.GetString("paymentfiles_info_paymentfile_incoming_description", resourceCulture);
            }
        }

        public static string paymentfiles_info_paymentfile_incoming_title {
            get {
                return ResourceManager.GetString("paymentfiles_info_paymentfile_incoming_title", resourceCulture);
            }
        }

        public static string paymentfiles_info_paymentfile_outgoing_description {
            get {
                return ResourceManager.GetString("paymentfiles_info_paymentfile_outgoing_description", resourceCulture);
            }
        }

        public static string paymentfiles_info_paymentfile_outgoing_title {
            get {
                return ResourceManager.GetString("paymentfiles_info_paymentfile_outgoing_title", resourceCulture);
            }
        }

        public static string paymentfiles_info_paymentfile_title {
            get {
                return ResourceManager.GetString("paymentfiles_info_paymentfile_title", resourceCulture);
            }
        }

        public static string paymentfiles_info_set_description {
            get {
                return ResourceManager.GetString("paymentfiles_info_set_description", resourceCulture);
            }
        }

        public static string paymentfiles_info_set_title {
            get {
                return ResourceManager.GetString("paymentfiles_info_set_title", resourceCulture);
            }
        }

        public static string paymentfiles_info_title {
            get {
                return ResourceManager.GetString("paymentfiles_info_title", resourceCulture);
            }
        }

        public static string paymentfiles_list_confirm {
            get {
                return ResourceManager.GetString("paymentfiles_list_confirm", resourceCulture);
            }
        }

        public static string paymentfiles_list_confirm_single {
            get {
                return ResourceManager.GetString("paymentfiles_list_confirm_single", resourceCulture);
            }
        }

        public static string paymentfiles_list_count {
            get {
                return ResourceManager.GetString("paymentfiles_list_count", resourceCulture);
            }
        }

        public static string paymentfiles_list_count_single {
            get {
                return ResourceManager.GetString("paymentfiles_list_count_single", resourceCulture);
            }
        }

        public static string paymentfiles_list_execute {
            get {
                return ResourceManager.GetString("paymentfiles_list_execute", resourceCulture);
            }
        }

        public static string paymentfiles_list_execute_single {
            get {
                return ResourceManager.GetString("paymentfiles_list_execute_single", resourceCulture);
            }
        }

        public static string paymentfiles_list_page_title_error {
            get {
                return ResourceManager.GetString("paymentfiles_list_page_title_error", resourceCulture);
            }
        }

        public static string paymentfiles_list_page_title_inprogress {
            get {
                return ResourceManager.GetString("paymentfiles_list_page_title_inprogress", resourceCulture);
            }
        }

        public static string paymentfiles_list_total {
            get {
                return ResourceManager.GetString("paymentfiles_list_total", resourceCulture);
            }
        }

        public static string paymentfiles_list_x {
            get {
                return ResourceManager.GetString("paymentfiles_list_x", resourceCulture);
            }
        }

        public static string paymentfiles_modified {
            get {
                return ResourceManager.GetString("paymentfiles_modified", resourceCulture);
            }
        }

        public static string paymentfiles_no_permissions {
            get {
                return ResourceManager.GetString("paymentfiles_no_permissions", resourceCulture);
            }
        }

        public static string paymentfiles_overview_page_title {
            get {
                return ResourceManager.GetString("paymentfiles_overview_page_title", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfile_delete_confirmation {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfile_delete_confirmation", resourceCulture);
            }
        }
        
        public static string paymentfiles_paymentfile_error {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfile_error", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfile_sign_direct_debit {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfile_sign_direct_debit", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfile_sign_direct_debits {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfile_sign_direct_debits", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfile_sign_transfer {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfile_sign_transfer", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfile_sign_transfers {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfile_sign_transfers", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfile_warning {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfile_warning", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_cost_costcreditor {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_cost_costcreditor", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_cost_costdebtor {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_cost_costdebtor", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_cost_shared {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_cost_shared", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_errors {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_errors", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_history {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_history", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_in_progress {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_in_progress", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_priority_high {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_priority_high", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_priority_none {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_priority_none", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_priority_normal {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_priority_normal", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_processing_type_collective {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_processing_type_collective", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_processing_type_individual {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_processing_type_individual", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_processing_type_none {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_processing_type_none", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_cashmanagementtransfer {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_cashmanagementtransfer", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_creditcardpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_creditcardpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_debitcardpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_debitcardpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_divident {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_divident", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_epayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_epayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_governmentpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_governmentpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_hedging {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_hedging", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_intracompanypayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_intracompanypayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_intrest {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_intrest", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_irrevocablecreditcardpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_irrevocablecreditcardpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_irrevocabledebitcardpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_irrevocabledebitcardpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_loan {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_loan", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_none {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_none", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_pensionpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_pensionpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_salarypayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_salarypayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_securities {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_securities", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_socialsecuritybenefit {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_socialsecuritybenefit", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_supplierpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_supplierpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_taxpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_taxpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_trade {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_trade", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_tradesettlementpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_tradesettlementpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_treasurypayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_treasurypayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_unknown {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_unknown", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_valueaddedtaxpayment {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_valueaddedtaxpayment", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_purpose_withholding {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_purpose_withholding", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_status_cancelled {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_cancelled", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_status_import {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_import", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_status_importerror {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_importerror", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_status_input {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_input", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_status_processed {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_processed", resourceCulture);
            }
        }

        public static string paymentfiles_paymentfiles_status_processingerror {
            get {
                return ResourceManager.GetString("paymentfiles_paymentfiles_status_processingerror", resourceCulture);
            }
        }
    }
}

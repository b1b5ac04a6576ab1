namespace MobileApp.Shared.Localization {
    public partial class AppResources {
        
        public static string bank_switch_empty_state_accounts {
            get {
                return ResourceManager.GetString("bank_switch_empty_state_accounts", resourceCulture);
            }
        }
        
        public static string bank_switch_first_name {
            get {
                return ResourceManager.GetString("bank_switch_first_name", resourceCulture);
            }
        }
        
        public static string bank_switch_generic_error {
            get {
                return ResourceManager.GetString("bank_switch_generic_error", resourceCulture);
            }
        }
        
        public static string bank_switch_get_to_work {
            get {
                return ResourceManager.GetString("bank_switch_get_to_work", resourceCulture);
            }
        }
        
        public static string bank_switch_inform_creditors {
            get {
                return ResourceManager.GetString("bank_switch_inform_creditors", resourceCulture);
            }
        }
        
        public static string bank_switch_inform_debitors {
            get {
                return ResourceManager.GetString("bank_switch_inform_debitors", resourceCulture);
            }
        }
        
        public static string bank_switch_inform_info {
            get {
                return ResourceManager.GetString("bank_switch_inform_info", resourceCulture);
            }
        }
        
        public static string bank_switch_inform_infobox {
            get {
                return ResourceManager.GetString("bank_switch_inform_infobox", resourceCulture);
            }
        }
        
        public static string bank_switch_inform_title {
            get {
                return ResourceManager.GetString("bank_switch_inform_title", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_bullet_account_holder {
            get {
                return ResourceManager.GetString("bank_switch_intro_bullet_account_holder", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_bullet_account_info_checking {
            get {
                return ResourceManager.GetString("bank_switch_intro_bullet_account_info_checking", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_bullet_account_info_saving {
            get {
                return ResourceManager.GetString("bank_switch_intro_bullet_account_info_saving", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_bullet_no_products {
            get {
                return ResourceManager.GetString("bank_switch_intro_bullet_no_products", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_bullet_no_products_addition {
            get {
                return ResourceManager.GetString("bank_switch_intro_bullet_no_products_addition", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_bullet_positive_balance {
            get {
                return ResourceManager.GetString("bank_switch_intro_bullet_positive_balance", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_contact_selvezo {
            get {
                return ResourceManager.GetString("bank_switch_intro_contact_selvezo", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_info {
            get {
                return ResourceManager.GetString("bank_switch_intro_info", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_text {
            get {
                return ResourceManager.GetString("bank_switch_intro_text", resourceCulture);
            }
        }
        
        public static string bank_switch_intro_title {
            get {
                return ResourceManager.GetString("bank_switch_intro_title", resourceCulture);
            }
        }
        
        public static string bank_switch_invalid_content {
            get {
                return ResourceManager.GetString("bank_switch_invalid_content", resourceCulture);
            }
        }
        
        public static string bank_switch_invalid_date_selection {
            get {
                return ResourceManager.GetString("bank_switch_invalid_date_selection", resourceCulture);
            }
        }
        
        public static string bank_switch_invalid_iban {
            get {
                return ResourceManager.GetString("bank_switch_invalid_iban", resourceCulture);
            }
        }
        
        public static string bank_switch_invalid_title {
            get {
                return ResourceManager.GetString("bank_switch_invalid_title", resourceCulture);
            }
        }
        
        public static string bank_switch_last_name {
            get {
                return ResourceManager.GetString("bank_switch_last_name", resourceCulture);
            }
        }
        
        public static string bank_switch_minimum_option_requirement {
            get {
                return ResourceManager.GetString("bank_switch_minimum_option_requirement", resourceCulture);
            }
        }
        
        public static string bank_switch_more_info_content {
            get {
                return ResourceManager.GetString("bank_switch_more_info_content", resourceCulture);
            }
        }
        
        public static string bank_switch_more_info_title {
            get {
                return ResourceManager.GetString("bank_switch_more_info_title", resourceCulture);
            }
        }
        
        public static string bank_switch_no_accounts_title {
            get {
                return ResourceManager.GetString("bank_switch_no_accounts_title", resourceCulture);
            }
        }
        
        public static string bank_switch_no_time {
            get {
                return ResourceManager.GetString("bank_switch_no_time", resourceCulture);
            }
        }
        
        public static string bank_switch_old_account {
            get {
                return ResourceManager.GetString("bank_switch_old_account", resourceCulture);
            }
        }
        
        public static string bank_switch_overview_account_holder {
            get {
                return ResourceManager.GetString("bank_switch_overview_account_holder", resourceCulture);
            }
        }
        
        public static string bank_switch_overview_account_number {
            get {
                return ResourceManager.GetString("bank_switch_overview_account_number", resourceCulture);
            }
        }
        
        public static string bank_switch_overview_close_account {
            get {
                return ResourceManager.GetString("bank_switch_overview_close_account", resourceCulture);
            }
        }
        
        public static string bank_switch_overview_inform {
            get {
                return ResourceManager.GetString("bank_switch_overview_inform", resourceCulture);
            }
        }
        
        public static string bank_switch_overview_inform_creditors {
            get {
                return ResourceManager.GetString("bank_switch_overview_inform_creditors", resourceCulture);
            }
        }
        
        public static string bank_switch_overview_inform_debitors {
            get {
                return ResourceManager.GetString("bank_switch_overview_inform_debitors", resourceCulture);
            }
        }
        
        public static string bank_switch_overview_payment_orders {
            get {
                return ResourceManager.GetString("bank_switch_overview_payment_orders", resourceCulture);
            }
        }
        
        public static string bank_switch_overview_switch_date {
            get {
                return ResourceManager.GetString("bank_switch_overview_switch_date", resourceCulture);
            }
        }
        
        public static string bank_switch_overview_title {
            get {
                return ResourceManager.GetString("bank_switch_overview_title", resourceCulture);
            }
        }
        
        public static string bank_switch_payment_orders_incoming_transfers {
            get {
                return ResourceManager.GetString("bank_switch_payment_orders_incoming_transfers", resourceCulture);
            }
        }
        
        public static string bank_switch_payment_orders_incoming_transfers_list {
            get {
                return ResourceManager.GetString("bank_switch_payment_orders_incoming_transfers_list", resourceCulture);
            }
        }
        
        public static string bank_switch_payment_orders_info {
            get {
                return ResourceManager.GetString("bank_switch_payment_orders_info", resourceCulture);
            }
        }
        
        public static string bank_switch_payment_orders_outgoing_transfers {
            get {
                return ResourceManager.GetString("bank_switch_payment_orders_outgoing_transfers", resourceCulture);
            }
        }
        
        public static string bank_switch_payment_orders_outgoing_transfers_list {
            get {
                return ResourceManager.GetString("bank_switch_payment_orders_outgoing_transfers_list", resourceCulture);
            }
        }
        
        public static string bank_switch_payment_orders_title {
            get {
                return ResourceManager.GetString("bank_switch_payment_orders_title", resourceCulture);
            }
        }
        
        public static string bank_switch_perform_later {
            get {
                return ResourceManager.GetString("bank_switch_perform_later", resourceCulture);
            }
        }
        
        public static string bank_switch_refused_content {
            get {
                return ResourceManager.GetString("bank_switch_refused_content", resourceCulture);
            }
        }
        
        public static string bank_switch_refused_title {
            get {
                return ResourceManager.GetString("bank_switch_refused_title", resourceCulture);
            }
        }
        
        public static string bank_switch_return {
            get {
                return ResourceManager.GetString("bank_switch_return", resourceCulture);
            }
        }
        
        public static string bank_switch_saving_accounts {
            get {
                return ResourceManager.GetString("bank_switch_saving_accounts", resourceCulture);
            }
        }
        
        public static string bank_switch_start {
            get {
                return ResourceManager.GetString("bank_switch_start", resourceCulture);
            }
        }
        
        public static string bank_switch_status_failed {
            get {
                return ResourceManager.GetString("bank_switch_status_failed", resourceCulture);
            }
        }
        
        public static string bank_switch_status_failed_header {
            get {
                return ResourceManager.GetString("bank_switch_status_failed_header", resourceCulture);
            }
        }
        
        public static string bank_switch_status_failed_info {
            get {
                return ResourceManager.GetString("bank_switch_status_failed_info", resourceCulture);
            }
        }
        
        public static string bank_switch_status_failed_info_res_office {
            get {
                return ResourceManager.GetString("bank_switch_status_failed_info_res_office", resourceCulture);
            }
        }
        
        public static string bank_switch_status_failed_info_res1 {
            get {
                return ResourceManager.GetString("bank_switch_status_failed_info_res1", resourceCulture);
            }
        }
        
        public static string bank_switch_status_failed_info_res3 {
            get {
                return ResourceManager.GetString("bank_switch_status_failed_info_res3", resourceCulture);
            }
        }
        
        public static string bank_switch_status_failed_info_res4 {
            get {
                return ResourceManager.GetString("bank_switch_status_failed_info_res4", resourceCulture);
            }
        }
        
        public static string bank_switch_status_failed_info_res5 {
            get {
                return ResourceManager.GetString("bank_switch_status_failed_info_res5", resourceCulture);
            }
        }
        
        public static string bank_switch_status_in_progress {
            get {
                return ResourceManager.GetString("bank_switch_status_in_progress", resourceCulture);
            }
        }
        
        public static string bank_switch_status_in_progress_header {
            get {
                return ResourceManager.GetString("bank_switch_status_in_progress_header", resourceCulture);
            }
        }
        
        public static string bank_switch_status_in_progress_info {
            get {
                return ResourceManager.GetString("bank_switch_status_in_progress_info", resourceCulture);
            }
        }
        
        public static string bank_switch_status_submitted {
            get {
                return ResourceManager.GetString("bank_switch_status_submitted", resourceCulture);
            }
        }
        
        public static string bank_switch_status_submitted_header {
            get {
                return ResourceManager.GetString("bank_switch_status_submitted_header", resourceCulture);
            }
        }
        
        public static string bank_switch_status_submitted_info {
            get {
                return ResourceManager.GetString("bank_switch_status_submitted_info", resourceCulture);
            }
        }
        
        public static string bank_switch_status_success {
            get {
                return ResourceManager.GetString("bank_switch_status_success", resourceCulture);
            }
        }
        
        public static string bank_switch_status_success_header {
            get {
                return ResourceManager.GetString("bank_switch_status_success_header", resourceCulture);
            }
        }
        
        public static string bank_switch_status_success_info {
            get {
                return ResourceManager.GetString("bank_switch_status_success_info", resourceCulture);
            }
        }
        
        public static string bank_switch_to_this_account {
            get {
                return ResourceManager.GetString("bank_switch_to_this_account", resourceCulture);
            }
        }
        
        public static string bank_switch_to_selvezo {
            get {
                return ResourceManager.GetString("bank_switch_to_selvezo", resourceCulture);
            }
        }
        
        public static string bank_switch_selvezo_account {
            get {
                return ResourceManager.GetString("bank_switch_selvezo_account", resourceCulture);
            }
        }
        
        public static string bank_switch_what_now {
            get {
                return ResourceManager.GetString("bank_switch_what_now", resourceCulture);
            }
        }
        
        public static string bank_switch_your_office {
            get {
                return ResourceManager.GetString("bank_switch_your_office", resourceCulture);
            }
        }
        
        public static string belgian_iso {
            get {
                return ResourceManager.GetString("belgian_iso", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_close_match_1 {
            get {
                return ResourceManager.GetString("beneficiary_verification_close_match_1", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_close_match_2 {
            get {
                return ResourceManager.GetString("beneficiary_verification_close_match_2", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_close_match_3 {
            get {
                return ResourceManager.GetString("beneficiary_verification_close_match_3", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_close_match_4 {
            get {
                return ResourceManager.GetString("beneficiary_verification_close_match_4", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_confirm {
            get {
                return ResourceManager.GetString("beneficiary_verification_confirm", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_beware {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_beware", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_general_1 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_general_1", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_general_2 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_general_2", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_general_3 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_general_3", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_incomplete {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_incomplete", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_incompletes {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_incompletes", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_mismatch_1 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_mismatch_1", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_mismatch_2 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_mismatch_2", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_mismatches_1 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_mismatches_1", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_mismatches_and_incompletes_2 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_mismatches_and_incompletes_2", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_not {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_not", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_validate_1 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_validate_1", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_validate_2 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_validate_2", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_disclaimer_validate_3 {
            get {
                return ResourceManager.GetString("beneficiary_verification_disclaimer_validate_3", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_incomplete {
            get {
                return ResourceManager.GetString("beneficiary_verification_incomplete", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_info_description {
            get {
                return ResourceManager.GetString("beneficiary_verification_info_description", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_info_title {
            get {
                return ResourceManager.GetString("beneficiary_verification_info_title", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_name_too_short {
            get {
                return ResourceManager.GetString("beneficiary_verification_name_too_short", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_no_match_0 {
            get {
                return ResourceManager.GetString("beneficiary_verification_no_match_0", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_no_match_1 {
            get {
                return ResourceManager.GetString("beneficiary_verification_no_match_1", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_no_match_2 {
            get {
                return ResourceManager.GetString("beneficiary_verification_no_match_2", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_no_match_3 {
            get {
                return ResourceManager.GetString("beneficiary_verification_no_match_3", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_no_match_4 {
            get {
                return ResourceManager.GetString("beneficiary_verification_no_match_4", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_possible_states {
            get {
                return ResourceManager.GetString("beneficiary_verification_possible_states", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_save_warning_incomplete {
            get {
                return ResourceManager.GetString("beneficiary_verification_save_warning_incomplete", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_save_warning_mismatch {
            get {
                return ResourceManager.GetString("beneficiary_verification_save_warning_mismatch", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_state_almost {
            get {
                return ResourceManager.GetString("beneficiary_verification_state_almost", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_state_beware {
            get {
                return ResourceManager.GetString("beneficiary_verification_state_beware", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_state_disclaimer {
            get {
                return ResourceManager.GetString("beneficiary_verification_state_disclaimer", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_state_entered_name {
            get {
                return ResourceManager.GetString("beneficiary_verification_state_entered_name", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_state_incomplete {
            get {
                return ResourceManager.GetString("beneficiary_verification_state_incomplete", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_state_not {
            get {
                return ResourceManager.GetString("beneficiary_verification_state_not", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_state_not_entered_name {
            get {
                return ResourceManager.GetString("beneficiary_verification_state_not_entered_name", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_state_partial_description {
            get {
                return ResourceManager.GetString("beneficiary_verification_state_partial_description", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_state_with_beneficiary_name {
            get {
                return ResourceManager.GetString("beneficiary_verification_state_with_beneficiary_name", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_title {
            get {
                return ResourceManager.GetString("beneficiary_verification_title", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_trusted_before {
            get {
                return ResourceManager.GetString("beneficiary_verification_trusted_before", resourceCulture);
            }
        }
        
        public static string beneficiary_verification_verifying {
            get {
                return ResourceManager.GetString("beneficiary_verification_verifying", resourceCulture);
            }
        }
        
        public static string camera_permission {
            get {
                return ResourceManager.GetString("camera_permission", resourceCulture);
            }
        }
        
        public static string camera_permission_denied_profile_picture {
            get {
                return ResourceManager.GetString("camera_permission_denied_profile_picture", resourceCulture);
            }
        }
        
        public static string card_additional_info {
            get {
                return ResourceManager.GetString("card_additional_info", resourceCulture);
            }
        }

        public static string card_at_risk {
            get {
                return ResourceManager.GetString("card_at_risk", resourceCulture);
            }
        }
        
        public static string card_at_risk_description {
            get {
                return ResourceManager.GetString("card_at_risk_description", resourceCulture);
            }
        }
        
        public static string card_authentication_new_card {
            get {
                return ResourceManager.GetString("card_authentication_new_card", resourceCulture);
            }
        }
        
        public static string card_authentication_new_pin {
            get {
                return ResourceManager.GetString("card_authentication_new_pin", resourceCulture);
            }
        }
        
        public static string card_authentication_replace_card {
            get {
                return ResourceManager.GetString("card_authentication_replace_card", resourceCulture);
            }
        }
        
        public static string card_blocked {
            get {
                return ResourceManager.GetString("card_blocked", resourceCulture);
            }
        }
        
        public static string card_blocked_info {
            get {
                return ResourceManager.GetString("card_blocked_info", resourceCulture);
            }
        }
        
        public static string card_cancelled {
            get {
                return ResourceManager.GetString("card_cancelled", resourceCulture);
            }
        }
        
        public static string card_coupled_to {
            get {
                return ResourceManager.GetString("card_coupled_to", resourceCulture);
            }
        }
        
        public static string card_custom_limit_unmodifiable {
            get {
                return ResourceManager.GetString("card_custom_limit_unmodifiable", resourceCulture);
            }
        }
        
        public static string card_defect {
            get {
                return ResourceManager.GetString("card_defect", resourceCulture);
            }
        }
        
        public static string card_defect_info {
            get {
                return ResourceManager.GetString("card_defect_info", resourceCulture);
            }
        }
        
        public static string card_detail_action_available_balance {
            get {
                return ResourceManager.GetString("card_detail_action_available_balance", resourceCulture);
            }
        }
        
        public static string card_detail_action_card_stop {
            get {
                return ResourceManager.GetString("card_detail_action_card_stop", resourceCulture);
            }
        }
        
        public static string card_detail_action_card_stop_number {
            get {
                return ResourceManager.GetString("card_detail_action_card_stop_number", resourceCulture);
            }
        }
        
        public static string card_detail_action_expenses {
            get {
                return ResourceManager.GetString("card_detail_action_expenses", resourceCulture);
            }
        }
        
        public static string card_detail_action_expenses_processed {
            get {
                return ResourceManager.GetString("card_detail_action_expenses_processed", resourceCulture);
            }
        }
        
        public static string card_detail_action_expenses_reserved {
            get {
                return ResourceManager.GetString("card_detail_action_expenses_reserved", resourceCulture);
            }
        }
        
        public static string card_detail_action_expenses_states {
            get {
                return ResourceManager.GetString("card_detail_action_expenses_states", resourceCulture);
            }
        }
        
        public static string card_detail_action_expenses_total {
            get {
                return ResourceManager.GetString("card_detail_action_expenses_total", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_overview_confirm {
            get {
                return ResourceManager.GetString("card_detail_action_international_overview_confirm", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_overview_info {
            get {
                return ResourceManager.GetString("card_detail_action_international_overview_info", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_overview_info_active {
            get {
                return ResourceManager.GetString("card_detail_action_international_overview_info_active", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_overview_not_modifiable {
            get {
                return ResourceManager.GetString("card_detail_action_international_overview_not_modifiable", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_overview_page_title {
            get {
                return ResourceManager.GetString("card_detail_action_international_overview_page_title", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_overview_toggle {
            get {
                return ResourceManager.GetString("card_detail_action_international_overview_toggle", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_period_confirm {
            get {
                return ResourceManager.GetString("card_detail_action_international_period_confirm", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_period_description {
            get {
                return ResourceManager.GetString("card_detail_action_international_period_description", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_period_end {
            get {
                return ResourceManager.GetString("card_detail_action_international_period_end", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_period_info {
            get {
                return ResourceManager.GetString("card_detail_action_international_period_info", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_period_page_title {
            get {
                return ResourceManager.GetString("card_detail_action_international_period_page_title", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_period_start {
            get {
                return ResourceManager.GetString("card_detail_action_international_period_start", resourceCulture);
            }
        }
        
        public static string card_detail_action_international_use {
            get {
                return ResourceManager.GetString("card_detail_action_international_use", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits {
            get {
                return ResourceManager.GetString("card_detail_action_limits", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_change {
            get {
                return ResourceManager.GetString("card_detail_action_limits_change", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_changed {
            get {
                return ResourceManager.GetString("card_detail_action_limits_changed", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_modify {
            get {
                return ResourceManager.GetString("card_detail_action_limits_modify", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_modify_enter_pin {
            get {
                return ResourceManager.GetString("card_detail_action_limits_modify_enter_pin", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_payments {
            get {
                return ResourceManager.GetString("card_detail_action_limits_payments", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_payments_info {
            get {
                return ResourceManager.GetString("card_detail_action_limits_payments_info", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_payments_info_not_allowed {
            get {
                return ResourceManager.GetString("card_detail_action_limits_payments_info_not_allowed", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_per_day {
            get {
                return ResourceManager.GetString("card_detail_action_limits_per_day", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_per_week {
            get {
                return ResourceManager.GetString("card_detail_action_limits_per_week", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_withdrawal {
            get {
                return ResourceManager.GetString("card_detail_action_limits_withdrawal", resourceCulture);
            }
        }
        
        public static string card_detail_action_limits_withdrawal_info {
            get {
                return ResourceManager.GetString("card_detail_action_limits_withdrawal_info", resourceCulture);
            }
        }
        
        public static string card_detail_action_new_card {
            get {
                return ResourceManager.GetString("card_detail_action_new_card", resourceCulture);
            }
        }
        
        public static string card_detail_action_new_pincode {
            get {
                return ResourceManager.GetString("card_detail_action_new_pincode", resourceCulture);
            }
        }
        
        public static string card_detail_action_office {
            get {
                return ResourceManager.GetString("card_detail_action_office", resourceCulture);
            }
        }
        
        public static string card_detail_action_pincode {
            get {
                return ResourceManager.GetString("card_detail_action_pincode", resourceCulture);
            }
        }
        
        public static string card_detail_action_replace_card {
            get {
                return ResourceManager.GetString("card_detail_action_replace_card", resourceCulture);
            }
        }
        
        public static string card_detail_action_request_new_card {
            get {
                return ResourceManager.GetString("card_detail_action_request_new_card", resourceCulture);
            }
        }
        
        public static string card_detail_action_request_new_pin {
            get {
                return ResourceManager.GetString("card_detail_action_request_new_pin", resourceCulture);
            }
        }
        
        public static string card_detail_action_request_new_pincode {
            get {
                return ResourceManager.GetString("card_detail_action_request_new_pincode", resourceCulture);
            }
        }
        
        public static string card_detail_action_request_pincode {
            get {
                return ResourceManager.GetString("card_detail_action_request_pincode", resourceCulture);
            }
        }
        
        public static string card_detail_action_stolen_card {
            get {
                return ResourceManager.GetString("card_detail_action_stolen_card", resourceCulture);
            }
        }
        
        public static string card_detail_action_user_limit {
            get {
                return ResourceManager.GetString("card_detail_action_user_limit", resourceCulture);
            }
        }
        
        public static string card_detail_active {
            get {
                return ResourceManager.GetString("card_detail_active", resourceCulture);
            }
        }
        
        public static string card_detail_credit_statement_from {
            get {
                return ResourceManager.GetString("card_detail_credit_statement_from", resourceCulture);
            }
        }
        
        public static string card_detail_credit_statements_list_empty {
            get {
                return ResourceManager.GetString("card_detail_credit_statements_list_empty", resourceCulture);
            }
        }
        
        public static string card_detail_credit_statements_unfinished {
            get {
                return ResourceManager.GetString("card_detail_credit_statements_unfinished", resourceCulture);
            }
        }
        
        public static string card_detail_credit_transaction_amount {
            get {
                return ResourceManager.GetString("card_detail_credit_transaction_amount", resourceCulture);
            }
        }
        
        public static string card_detail_credit_transaction_currency_date {
            get {
                return ResourceManager.GetString("card_detail_credit_transaction_currency_date", resourceCulture);
            }
        }
        
        public static string card_detail_credit_transaction_description {
            get {
                return ResourceManager.GetString("card_detail_credit_transaction_description", resourceCulture);
            }
        }
        
        public static string card_detail_credit_transaction_execution_date {
            get {
                return ResourceManager.GetString("card_detail_credit_transaction_execution_date", resourceCulture);
            }
        }
        
        public static string card_detail_credit_transaction_from {
            get {
                return ResourceManager.GetString("card_detail_credit_transaction_from", resourceCulture);
            }
        }
        
        public static string card_detail_credit_transaction_to {
            get {
                return ResourceManager.GetString("card_detail_credit_transaction_to", resourceCulture);
            }
        }
        
        public static string card_detail_credit_transactions_empty {
            get {
                return ResourceManager.GetString("card_detail_credit_transactions_empty", resourceCulture);
            }
        }
        
        public static string card_detail_expired {
            get {
                return ResourceManager.GetString("card_detail_expired", resourceCulture);
            }
        }
        
        public static string card_detail_pin_request_info {
            get {
                return ResourceManager.GetString("card_detail_pin_request_info", resourceCulture);
            }
        }
        
        public static string card_detail_received_card {
            get {
                return ResourceManager.GetString("card_detail_received_card", resourceCulture);
            }
        }
        
        public static string card_detail_request_new_pin {
            get {
                return ResourceManager.GetString("card_detail_request_new_pin", resourceCulture);
            }
        }
        
        public static string card_detail_request_pin {
            get {
                return ResourceManager.GetString("card_detail_request_pin", resourceCulture);
            }
        }
        
        public static string card_detail_request_pin_confirmation {
            get {
                return ResourceManager.GetString("card_detail_request_pin_confirmation", resourceCulture);
            }
        }
        
        public static string card_detail_sending_pin {
            get {
                return ResourceManager.GetString("card_detail_sending_pin", resourceCulture);
            }
        }
        
        public static string card_detail_third_party_clause_information {
            get {
                return ResourceManager.GetString("card_detail_third_party_clause_information", resourceCulture);
            }
        }
        
        public static string card_detail_third_party_clause_title {
            get {
                return ResourceManager.GetString("card_detail_third_party_clause_title", resourceCulture);
            }
        }
        
        public static string card_details {
            get {
                return ResourceManager.GetString("card_details", resourceCulture);
            }
        }
        
        public static string card_details_not_enabled {
            get {
                return ResourceManager.GetString("card_details_not_enabled", resourceCulture);
            }
        }
        
        public static string card_holder {
            get {
                return ResourceManager.GetString("card_holder", resourceCulture);
            }
        }
        
        public static string card_in_request {
            get {
                return ResourceManager.GetString("card_in_request", resourceCulture);
            }
        }
        
        public static string card_in_request_info {
            get {
                return ResourceManager.GetString("card_in_request_info", resourceCulture);
            }
        }
        
        public static string card_included_with_account {
            get {
                return ResourceManager.GetString("card_included_with_account", resourceCulture);
            }
        }
        
        public static string card_info_third_party_clause_expiration_date {
            get {
                return ResourceManager.GetString("card_info_third_party_clause_expiration_date", resourceCulture);
            }
        }
        
        public static string card_info_third_party_clause_titel {
            get {
                return ResourceManager.GetString("card_info_third_party_clause_titel", resourceCulture);
            }
        }
        
        public static string card_lost {
            get {
                return ResourceManager.GetString("card_lost", resourceCulture);
            }
        }
        
        public static string card_lost_or_stolen {
            get {
                return ResourceManager.GetString("card_lost_or_stolen", resourceCulture);
            }
        }
        
        public static string card_lost_or_stolen_info {
            get {
                return ResourceManager.GetString("card_lost_or_stolen_info", resourceCulture);
            }
        }
    }
}

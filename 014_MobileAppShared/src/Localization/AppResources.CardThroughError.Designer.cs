namespace MobileApp.Shared.Localization {
    public partial class AppResources {
        
        public static string card_new_card_cost {
            get {
                return ResourceManager.GetString("card_new_card_cost", resourceCulture);
            }
        }
        
        public static string card_new_card_cost_auto_deduction {
            get {
                return ResourceManager.GetString("card_new_card_cost_auto_deduction", resourceCulture);
            }
        }
        
        public static string card_new_card_free_of_charge {
            get {
                return ResourceManager.GetString("card_new_card_free_of_charge", resourceCulture);
            }
        }
        
        public static string card_new_card_info {
            get {
                return ResourceManager.GetString("card_new_card_info", resourceCulture);
            }
        }
        
        public static string card_new_card_info_for_account {
            get {
                return ResourceManager.GetString("card_new_card_info_for_account", resourceCulture);
            }
        }
        
        public static string card_new_card_infobox {
            get {
                return ResourceManager.GetString("card_new_card_infobox", resourceCulture);
            }
        }
        
        public static string card_new_card_request_cost {
            get {
                return ResourceManager.GetString("card_new_card_request_cost", resourceCulture);
            }
        }
        
        public static string card_new_card_sent_to {
            get {
                return ResourceManager.GetString("card_new_card_sent_to", resourceCulture);
            }
        }
        
        public static string card_new_credit_card_cost_1 {
            get {
                return ResourceManager.GetString("card_new_credit_card_cost_1", resourceCulture);
            }
        }
        
        public static string card_new_credit_card_cost_2 {
            get {
                return ResourceManager.GetString("card_new_credit_card_cost_2", resourceCulture);
            }
        }
        
        public static string card_new_pin_cost_auto_deduction {
            get {
                return ResourceManager.GetString("card_new_pin_cost_auto_deduction", resourceCulture);
            }
        }
        
        public static string card_new_pin_info {
            get {
                return ResourceManager.GetString("card_new_pin_info", resourceCulture);
            }
        }
        
        public static string card_new_pin_replacement {
            get {
                return ResourceManager.GetString("card_new_pin_replacement", resourceCulture);
            }
        }
        
        public static string card_new_pin_request_cost {
            get {
                return ResourceManager.GetString("card_new_pin_request_cost", resourceCulture);
            }
        }
        
        public static string card_new_pin_sent {
            get {
                return ResourceManager.GetString("card_new_pin_sent", resourceCulture);
            }
        }
        
        public static string card_new_pincode_sent_to {
            get {
                return ResourceManager.GetString("card_new_pincode_sent_to", resourceCulture);
            }
        }
        
        public static string card_not_at_risk {
            get {
                return ResourceManager.GetString("card_not_at_risk", resourceCulture);
            }
        }
        
        public static string card_not_at_risk_description {
            get {
                return ResourceManager.GetString("card_not_at_risk_description", resourceCulture);
            }
        }
        
        public static string card_not_received {
            get {
                return ResourceManager.GetString("card_not_received", resourceCulture);
            }
        }
        
        public static string card_pin_replacement_info {
            get {
                return ResourceManager.GetString("card_pin_replacement_info", resourceCulture);
            }
        }
        
        public static string card_pincode_sent_to {
            get {
                return ResourceManager.GetString("card_pincode_sent_to", resourceCulture);
            }
        }
        
        public static string card_processing_card_sent {
            get {
                return ResourceManager.GetString("card_processing_card_sent", resourceCulture);
            }
        }
        
        public static string card_processing_card_sent_on {
            get {
                return ResourceManager.GetString("card_processing_card_sent_on", resourceCulture);
            }
        }
        
        public static string card_processing_pin_sent {
            get {
                return ResourceManager.GetString("card_processing_pin_sent", resourceCulture);
            }
        }
        
        public static string card_processing_pin_sent_on {
            get {
                return ResourceManager.GetString("card_processing_pin_sent_on", resourceCulture);
            }
        }
        
        public static string card_received_pin_requested_confirmation {
            get {
                return ResourceManager.GetString("card_received_pin_requested_confirmation", resourceCulture);
            }
        }
        
        public static string card_replace_card {
            get {
                return ResourceManager.GetString("card_replace_card", resourceCulture);
            }
        }
        
        public static string card_replace_card_cost_auto_deduction {
            get {
                return ResourceManager.GetString("card_replace_card_cost_auto_deduction", resourceCulture);
            }
        }
        
        public static string card_replace_card_request_cost {
            get {
                return ResourceManager.GetString("card_replace_card_request_cost", resourceCulture);
            }
        }
        
        public static string card_replacement_info {
            get {
                return ResourceManager.GetString("card_replacement_info", resourceCulture);
            }
        }
        
        public static string card_replacement_infobox {
            get {
                return ResourceManager.GetString("card_replacement_infobox", resourceCulture);
            }
        }
        
        public static string card_replacement_reason {
            get {
                return ResourceManager.GetString("card_replacement_reason", resourceCulture);
            }
        }
        
        public static string card_request_confirmation_cancelled {
            get {
                return ResourceManager.GetString("card_request_confirmation_cancelled", resourceCulture);
            }
        }
        
        public static string card_request_confirmation_cancelled_to_customer {
            get {
                return ResourceManager.GetString("card_request_confirmation_cancelled_to_customer", resourceCulture);
            }
        }
        
        public static string card_request_confirmation_cancelled_to_office {
            get {
                return ResourceManager.GetString("card_request_confirmation_cancelled_to_office", resourceCulture);
            }
        }
        
        public static string card_request_confirmation_to_customer {
            get {
                return ResourceManager.GetString("card_request_confirmation_to_customer", resourceCulture);
            }
        }
        
        public static string card_request_confirmation_to_office {
            get {
                return ResourceManager.GetString("card_request_confirmation_to_office", resourceCulture);
            }
        }
        
        public static string card_request_new_card {
            get {
                return ResourceManager.GetString("card_request_new_card", resourceCulture);
            }
        }
        
        public static string card_request_new_pin {
            get {
                return ResourceManager.GetString("card_request_new_pin", resourceCulture);
            }
        }
        
        public static string card_request_pincode_anew {
            get {
                return ResourceManager.GetString("card_request_pincode_anew", resourceCulture);
            }
        }
        
        public static string card_requested {
            get {
                return ResourceManager.GetString("card_requested", resourceCulture);
            }
        }
        
        public static string card_sent_with_pin_to_follow {
            get {
                return ResourceManager.GetString("card_sent_with_pin_to_follow", resourceCulture);
            }
        }
        
        public static string card_stolen {
            get {
                return ResourceManager.GetString("card_stolen", resourceCulture);
            }
        }
        
        public static string card_stolen_card_stop {
            get {
                return ResourceManager.GetString("card_stolen_card_stop", resourceCulture);
            }
        }
        
        public static string card_stolen_card_stop_credit {
            get {
                return ResourceManager.GetString("card_stolen_card_stop_credit", resourceCulture);
            }
        }
        
        public static string card_stolen_card_stop_debit {
            get {
                return ResourceManager.GetString("card_stolen_card_stop_debit", resourceCulture);
            }
        }
        
        public static string cards_credit_card {
            get {
                return ResourceManager.GetString("cards_credit_card", resourceCulture);
            }
        }
        
        public static string cards_credit_card_limit_update_pending {
            get {
                return ResourceManager.GetString("cards_credit_card_limit_update_pending", resourceCulture);
            }
        }
        
        public static string cards_credit_change_limit {
            get {
                return ResourceManager.GetString("cards_credit_change_limit", resourceCulture);
            }
        }
        
        public static string cards_credit_change_limit_agreement {
            get {
                return ResourceManager.GetString("cards_credit_change_limit_agreement", resourceCulture);
            }
        }
        
        public static string cards_credit_international_overview_info {
            get {
                return ResourceManager.GetString("cards_credit_international_overview_info", resourceCulture);
            }
        }
        
        public static string cards_credit_international_overview_info_active {
            get {
                return ResourceManager.GetString("cards_credit_international_overview_info_active", resourceCulture);
            }
        }
        
        public static string cards_credit_international_overview_not_modifiable {
            get {
                return ResourceManager.GetString("cards_credit_international_overview_not_modifiable", resourceCulture);
            }
        }
        
        public static string cards_credit_international_overview_toggle {
            get {
                return ResourceManager.GetString("cards_credit_international_overview_toggle", resourceCulture);
            }
        }
        
        public static string cards_credit_international_period_info {
            get {
                return ResourceManager.GetString("cards_credit_international_period_info", resourceCulture);
            }
        }
        
        public static string cards_credit_international_use_changed {
            get {
                return ResourceManager.GetString("cards_credit_international_use_changed", resourceCulture);
            }
        }
        
        public static string cards_credit_international_use_sign {
            get {
                return ResourceManager.GetString("cards_credit_international_use_sign", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_activation_period {
            get {
                return ResourceManager.GetString("cards_credit_limit_activation_period", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_activation_period_info {
            get {
                return ResourceManager.GetString("cards_credit_limit_activation_period_info", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_change_requested {
            get {
                return ResourceManager.GetString("cards_credit_limit_change_requested", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_choice {
            get {
                return ResourceManager.GetString("cards_credit_limit_choice", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_choice_permanent {
            get {
                return ResourceManager.GetString("cards_credit_limit_choice_permanent", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_choice_permanent_description {
            get {
                return ResourceManager.GetString("cards_credit_limit_choice_permanent_description", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_choice_temporary {
            get {
                return ResourceManager.GetString("cards_credit_limit_choice_temporary", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_choice_temporary_description {
            get {
                return ResourceManager.GetString("cards_credit_limit_choice_temporary_description", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_choice_title {
            get {
                return ResourceManager.GetString("cards_credit_limit_choice_title", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_infomessage {
            get {
                return ResourceManager.GetString("cards_credit_limit_infomessage", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_infomessage_temporary {
            get {
                return ResourceManager.GetString("cards_credit_limit_infomessage_temporary", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_not_allowed {
            get {
                return ResourceManager.GetString("cards_credit_limit_not_allowed", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_personal_info_text_1 {
            get {
                return ResourceManager.GetString("cards_credit_limit_personal_info_text_1", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_personal_info_text_2 {
            get {
                return ResourceManager.GetString("cards_credit_limit_personal_info_text_2", resourceCulture);
            }
        }
        
        public static string cards_credit_limit_temporary_limit_warning {
            get {
                return ResourceManager.GetString("cards_credit_limit_temporary_limit_warning", resourceCulture);
            }
        }
        
        public static string cards_debet_card {
            get {
                return ResourceManager.GetString("cards_debet_card", resourceCulture);
            }
        }
        
        public static string cards_default_payment_card {
            get {
                return ResourceManager.GetString("cards_default_payment_card", resourceCulture);
            }
        }
        
        public static string cards_default_payment_card_select_other {
            get {
                return ResourceManager.GetString("cards_default_payment_card_select_other", resourceCulture);
            }
        }
        
        public static string cards_expired {
            get {
                return ResourceManager.GetString("cards_expired", resourceCulture);
            }
        }
        
        public static string cards_inactive {
            get {
                return ResourceManager.GetString("cards_inactive", resourceCulture);
            }
        }
        
        public static string cards_my_cards {
            get {
                return ResourceManager.GetString("cards_my_cards", resourceCulture);
            }
        }
        
        public static string cards_new_card {
            get {
                return ResourceManager.GetString("cards_new_card", resourceCulture);
            }
        }
        
        public static string cards_new_card_unavailable {
            get {
                return ResourceManager.GetString("cards_new_card_unavailable", resourceCulture);
            }
        }
        
        public static string cards_new_card_which_account {
            get {
                return ResourceManager.GetString("cards_new_card_which_account", resourceCulture);
            }
        }
        
        public static string cards_new_card_which_type {
            get {
                return ResourceManager.GetString("cards_new_card_which_type", resourceCulture);
            }
        }
        
        public static string cards_new_credit_cancel_confirmation {
            get {
                return ResourceManager.GetString("cards_new_credit_cancel_confirmation", resourceCulture);
            }
        }
        
        public static string cards_new_credit_cancel_content {
            get {
                return ResourceManager.GetString("cards_new_credit_cancel_content", resourceCulture);
            }
        }
        
        public static string cards_new_credit_cancel_no {
            get {
                return ResourceManager.GetString("cards_new_credit_cancel_no", resourceCulture);
            }
        }
        
        public static string cards_new_credit_cancel_title {
            get {
                return ResourceManager.GetString("cards_new_credit_cancel_title", resourceCulture);
            }
        }
        
        public static string cards_new_credit_cancel_yes {
            get {
                return ResourceManager.GetString("cards_new_credit_cancel_yes", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card {
            get {
                return ResourceManager.GetString("cards_new_credit_card", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_authentication_info {
            get {
                return ResourceManager.GetString("cards_new_credit_card_authentication_info", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_auto_replacement_infobox {
            get {
                return ResourceManager.GetString("cards_new_credit_card_auto_replacement_infobox", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_auto_replacement_infobox_2 {
            get {
                return ResourceManager.GetString("cards_new_credit_card_auto_replacement_infobox_2", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_conditions {
            get {
                return ResourceManager.GetString("cards_new_credit_card_conditions", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_conditions_info {
            get {
                return ResourceManager.GetString("cards_new_credit_card_conditions_info", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_description {
            get {
                return ResourceManager.GetString("cards_new_credit_card_description", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_details {
            get {
                return ResourceManager.GetString("cards_new_credit_card_details", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_get_data_error {
            get {
                return ResourceManager.GetString("cards_new_credit_card_get_data_error", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_info_details {
            get {
                return ResourceManager.GetString("cards_new_credit_card_info_details", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_info_details_box {
            get {
                return ResourceManager.GetString("cards_new_credit_card_info_details_box", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_no_office_info_box {
            get {
                return ResourceManager.GetString("cards_new_credit_card_no_office_info_box", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_replace_card {
            get {
                return ResourceManager.GetString("cards_new_credit_card_replace_card", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_replace_card_request_cost {
            get {
                return ResourceManager.GetString("cards_new_credit_card_replace_card_request_cost", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_replacement_infobox {
            get {
                return ResourceManager.GetString("cards_new_credit_card_replacement_infobox", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_replacement_infobox_remote {
            get {
                return ResourceManager.GetString("cards_new_credit_card_replacement_infobox_remote", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_stolen_info {
            get {
                return ResourceManager.GetString("cards_new_credit_card_stolen_info", resourceCulture);
            }
        }
        
        public static string cards_new_credit_card_your_office {
            get {
                return ResourceManager.GetString("cards_new_credit_card_your_office", resourceCulture);
            }
        }
        
        public static string cards_new_credit_personal_info_text_1 {
            get {
                return ResourceManager.GetString("cards_new_credit_personal_info_text_1", resourceCulture);
            }
        }
        
        public static string cards_new_credit_personal_info_text_2 {
            get {
                return ResourceManager.GetString("cards_new_credit_personal_info_text_2", resourceCulture);
            }
        }
        
        public static string cards_new_credit_personal_info_text_3 {
            get {
                return ResourceManager.GetString("cards_new_credit_personal_info_text_3", resourceCulture);
            }
        }
        
        public static string cards_new_credit_personal_info_text_link {
            get {
                return ResourceManager.GetString("cards_new_credit_personal_info_text_link", resourceCulture);
            }
        }
        
        public static string cards_new_credit_personal_info_title {
            get {
                return ResourceManager.GetString("cards_new_credit_personal_info_title", resourceCulture);
            }
        }
        
        public static string cards_new_credit_personal_info_validation_duration {
            get {
                return ResourceManager.GetString("cards_new_credit_personal_info_validation_duration", resourceCulture);
            }
        }
        
        public static string cards_new_credit_personal_info_validation_info {
            get {
                return ResourceManager.GetString("cards_new_credit_personal_info_validation_info", resourceCulture);
            }
        }
        
        public static string cards_new_credit_pick_a_limit {
            get {
                return ResourceManager.GetString("cards_new_credit_pick_a_limit", resourceCulture);
            }
        }
        
        public static string cards_new_credit_pick_a_limit_info {
            get {
                return ResourceManager.GetString("cards_new_credit_pick_a_limit_info", resourceCulture);
            }
        }
        
        public static string cards_new_credit_pin_replacement_info {
            get {
                return ResourceManager.GetString("cards_new_credit_pin_replacement_info", resourceCulture);
            }
        }
        
        public static string cards_new_debit_card_description {
            get {
                return ResourceManager.GetString("cards_new_debit_card_description", resourceCulture);
            }
        }
        
        public static string cards_new_default_payment_card {
            get {
                return ResourceManager.GetString("cards_new_default_payment_card", resourceCulture);
            }
        }
        
        public static string cards_set_default_payment_card {
            get {
                return ResourceManager.GetString("cards_set_default_payment_card", resourceCulture);
            }
        }
        
        public static string cards_set_default_payment_card_description {
            get {
                return ResourceManager.GetString("cards_set_default_payment_card_description", resourceCulture);
            }
        }
        
        public static string common_beneficiary_saved {
            get {
                return ResourceManager.GetString("common_beneficiary_saved", resourceCulture);
            }
        }
        
        public static string common_save_beneficiary_limit {
            get {
                return ResourceManager.GetString("common_save_beneficiary_limit", resourceCulture);
            }
        }
        
        public static string common_save_benificiary_description {
            get {
                return ResourceManager.GetString("common_save_benificiary_description", resourceCulture);
            }
        }
        
        public static string common_save_benificiary_title {
            get {
                return ResourceManager.GetString("common_save_benificiary_title", resourceCulture);
            }
        }
        
        public static string common_save_trusted_beneficiary_limit {
            get {
                return ResourceManager.GetString("common_save_trusted_beneficiary_limit", resourceCulture);
            }
        }
        
        public static string common_save_trusted_benificiary_online {
            get {
                return ResourceManager.GetString("common_save_trusted_benificiary_online", resourceCulture);
            }
        }
        
        public static string common_save_trusted_benificiary_title {
            get {
                return ResourceManager.GetString("common_save_trusted_benificiary_title", resourceCulture);
            }
        }
        
        public static string communication_appointments_description {
            get {
                return ResourceManager.GetString("communication_appointments_description", resourceCulture);
            }
        }
        
        public static string communication_appointments_title {
            get {
                return ResourceManager.GetString("communication_appointments_title", resourceCulture);
            }
        }
        
        public static string communication_cancel_confirmation_action {
            get {
                return ResourceManager.GetString("communication_cancel_confirmation_action", resourceCulture);
            }
        }
        
        public static string communication_cancel_confirmation_description {
            get {
                return ResourceManager.GetString("communication_cancel_confirmation_description", resourceCulture);
            }
        }
        
        public static string communication_cancel_confirmation_title {
            get {
                return ResourceManager.GetString("communication_cancel_confirmation_title", resourceCulture);
            }
        }
        
        public static string communication_customer_care_center {
            get {
                return ResourceManager.GetString("communication_customer_care_center", resourceCulture);
            }
        }
        
        public static string communication_customer_care_center_availability {
            get {
                return ResourceManager.GetString("communication_customer_care_center_availability", resourceCulture);
            }
        }
        
        public static string communication_customer_care_center_call {
            get {
                return ResourceManager.GetString("communication_customer_care_center_call", resourceCulture);
            }
        }
        
        public static string communication_customer_care_center_mail {
            get {
                return ResourceManager.GetString("communication_customer_care_center_mail", resourceCulture);
            }
        }
        
        public static string communication_delete_document_info {
            get {
                return ResourceManager.GetString("communication_delete_document_info", resourceCulture);
            }
        }
        
        public static string communication_delete_document_title {
            get {
                return ResourceManager.GetString("communication_delete_document_title", resourceCulture);
            }
        }
        
        public static string communication_delete_message_info {
            get {
                return ResourceManager.GetString("communication_delete_message_info", resourceCulture);
            }
        }
        
        public static string communication_delete_message_title {
            get {
                return ResourceManager.GetString("communication_delete_message_title", resourceCulture);
            }
        }
        
        public static string communication_document_detail_attachments {
            get {
                return ResourceManager.GetString("communication_document_detail_attachments", resourceCulture);
            }
        }
        
        public static string communication_document_detail_canceled {
            get {
                return ResourceManager.GetString("communication_document_detail_canceled", resourceCulture);
            }
        }
        
        public static string communication_document_detail_delete {
            get {
                return ResourceManager.GetString("communication_document_detail_delete", resourceCulture);
            }
        }
        
        public static string communication_document_detail_description {
            get {
                return ResourceManager.GetString("communication_document_detail_description", resourceCulture);
            }
        }
        
        public static string communication_document_detail_on {
            get {
                return ResourceManager.GetString("communication_document_detail_on", resourceCulture);
            }
        }
        
        public static string communication_document_detail_page_title {
            get {
                return ResourceManager.GetString("communication_document_detail_page_title", resourceCulture);
            }
        }
        
        public static string communication_document_detail_sign {
            get {
                return ResourceManager.GetString("communication_document_detail_sign", resourceCulture);
            }
        }
        
        public static string communication_document_detail_sign_list {
            get {
                return ResourceManager.GetString("communication_document_detail_sign_list", resourceCulture);
            }
        }
        
        public static string communication_document_detail_signed {
            get {
                return ResourceManager.GetString("communication_document_detail_signed", resourceCulture);
            }
        }
        
        public static string communication_document_sign_title {
            get {
                return ResourceManager.GetString("communication_document_sign_title", resourceCulture);
            }
        }
        
        public static string communication_documents_description {
            get {
                return ResourceManager.GetString("communication_documents_description", resourceCulture);
            }
        }
        
        public static string communication_documents_description_single {
            get {
                return ResourceManager.GetString("communication_documents_description_single", resourceCulture);
            }
        }
        
        public static string communication_documents_list_empty {
            get {
                return ResourceManager.GetString("communication_documents_list_empty", resourceCulture);
            }
        }
        
        public static string communication_documents_list_history {
            get {
                return ResourceManager.GetString("communication_documents_list_history", resourceCulture);
            }
        }
        
        public static string communication_documents_list_info_tab {
            get {
                return ResourceManager.GetString("communication_documents_list_info_tab", resourceCulture);
            }
        }
        
        public static string communication_documents_list_page_title {
            get {
                return ResourceManager.GetString("communication_documents_list_page_title", resourceCulture);
            }
        }
        
        public static string communication_documents_list_sign {
            get {
                return ResourceManager.GetString("communication_documents_list_sign", resourceCulture);
            }
        }
        
        public static string communication_documents_list_to_sign {
            get {
                return ResourceManager.GetString("communication_documents_list_to_sign", resourceCulture);
            }
        }
        
        public static string communication_documents_list_to_sign_tab {
            get {
                return ResourceManager.GetString("communication_documents_list_to_sign_tab", resourceCulture);
            }
        }
        
        public static string communication_documents_sign_confirmation_message {
            get {
                return ResourceManager.GetString("communication_documents_sign_confirmation_message", resourceCulture);
            }
        }
        
        public static string communication_documents_title {
            get {
                return ResourceManager.GetString("communication_documents_title", resourceCulture);
            }
        }
        
        public static string communication_documents_to_sign_description {
            get {
                return ResourceManager.GetString("communication_documents_to_sign_description", resourceCulture);
            }
        }
        
        public static string communication_documents_to_sign_description_single {
            get {
                return ResourceManager.GetString("communication_documents_to_sign_description_single", resourceCulture);
            }
        }
        
        public static string communication_download_alert_description {
            get {
                return ResourceManager.GetString("communication_download_alert_description", resourceCulture);
            }
        }
        
        public static string communication_download_alert_title {
            get {
                return ResourceManager.GetString("communication_download_alert_title", resourceCulture);
            }
        }
        
        public static string communication_faq_description {
            get {
                return ResourceManager.GetString("communication_faq_description", resourceCulture);
            }
        }
        
        public static string communication_faq_title {
            get {
                return ResourceManager.GetString("communication_faq_title", resourceCulture);
            }
        }
        
        public static string communication_message_detail_page_title {
            get {
                return ResourceManager.GetString("communication_message_detail_page_title", resourceCulture);
            }
        }
        
        public static string communication_message_list_empty {
            get {
                return ResourceManager.GetString("communication_message_list_empty", resourceCulture);
            }
        }
        
        public static string communication_message_list_page_title {
            get {
                return ResourceManager.GetString("communication_message_list_page_title", resourceCulture);
            }
        }
        
        public static string communication_messages_description {
            get {
                return ResourceManager.GetString("communication_messages_description", resourceCulture);
            }
        }
        
        public static string communication_messages_description_single {
            get {
                return ResourceManager.GetString("communication_messages_description_single", resourceCulture);
            }
        }
        
        public static string communication_messages_title {
            get {
                return ResourceManager.GetString("communication_messages_title", resourceCulture);
            }
        }
        
        public static string communication_office_description {
            get {
                return ResourceManager.GetString("communication_office_description", resourceCulture);
            }
        }
        
        public static string communication_office_list_my_offices {
            get {
                return ResourceManager.GetString("communication_office_list_my_offices", resourceCulture);
            }
        }
        
        public static string communication_office_list_my_offices_description {
            get {
                return ResourceManager.GetString("communication_office_list_my_offices_description", resourceCulture);
            }
        }
        
        public static string communication_office_list_other_services {
            get {
                return ResourceManager.GetString("communication_office_list_other_services", resourceCulture);
            }
        }
        
        public static string communication_office_list_page_title {
            get {
                return ResourceManager.GetString("communication_office_list_page_title", resourceCulture);
            }
        }
        
        public static string communication_office_title {
            get {
                return ResourceManager.GetString("communication_office_title", resourceCulture);
            }
        }
        
        public static string default_subscription_selection_info {
            get {
                return ResourceManager.GetString("default_subscription_selection_info", resourceCulture);
            }
        }
        
        public static string default_subscription_selection_title {
            get {
                return ResourceManager.GetString("default_subscription_selection_title", resourceCulture);
            }
        }
        
        public static string device_permission_action_cancel {
            get {
                return ResourceManager.GetString("device_permission_action_cancel", resourceCulture);
            }
        }
        
        public static string device_permission_action_settings {
            get {
                return ResourceManager.GetString("device_permission_action_settings", resourceCulture);
            }
        }
        
        public static string device_permission_camera_description {
            get {
                return ResourceManager.GetString("device_permission_camera_description", resourceCulture);
            }
        }
        
        public static string device_permission_camera_message {
            get {
                return ResourceManager.GetString("device_permission_camera_message", resourceCulture);
            }
        }
        
        public static string device_permission_camera_title {
            get {
                return ResourceManager.GetString("device_permission_camera_title", resourceCulture);
            }
        }
        
        public static string document_search_hint {
            get {
                return ResourceManager.GetString("document_search_hint", resourceCulture);
            }
        }
        
        public static string email_validation_error_invalid {
            get {
                return ResourceManager.GetString("email_validation_error_invalid", resourceCulture);
            }
        }
        
        public static string empty_state_account_holdings {
            get {
                return ResourceManager.GetString("empty_state_account_holdings", resourceCulture);
            }
        }
        
        public static string empty_state_accounts {
            get {
                return ResourceManager.GetString("empty_state_accounts", resourceCulture);
            }
        }
        
        public static string empty_state_active_direct_debits {
            get {
                return ResourceManager.GetString("empty_state_active_direct_debits", resourceCulture);
            }
        }
        
        public static string empty_state_beneficiaries {
            get {
                return ResourceManager.GetString("empty_state_beneficiaries", resourceCulture);
            }
        }
        
        public static string empty_state_cards {
            get {
                return ResourceManager.GetString("empty_state_cards", resourceCulture);
            }
        }
        
        public static string empty_state_ended_direct_debits {
            get {
                return ResourceManager.GetString("empty_state_ended_direct_debits", resourceCulture);
            }
        }
        
        public static string empty_state_favorites {
            get {
                return ResourceManager.GetString("empty_state_favorites", resourceCulture);
            }
        }
        
        public static string empty_state_holdings {
            get {
                return ResourceManager.GetString("empty_state_holdings", resourceCulture);
            }
        }
        
        public static string empty_state_investments {
            get {
                return ResourceManager.GetString("empty_state_investments", resourceCulture);
            }
        }
        
        public static string empty_state_offices {
            get {
                return ResourceManager.GetString("empty_state_offices", resourceCulture);
            }
        }
        
        public static string empty_state_paymentfiles {
            get {
                return ResourceManager.GetString("empty_state_paymentfiles", resourceCulture);
            }
        }
        
        public static string empty_state_pending_requests {
            get {
                return ResourceManager.GetString("empty_state_pending_requests", resourceCulture);
            }
        }
        
        public static string empty_state_recurring_transfers {
            get {
                return ResourceManager.GetString("empty_state_recurring_transfers", resourceCulture);
            }
        }
        
        public static string empty_state_scheduled_transactions {
            get {
                return ResourceManager.GetString("empty_state_scheduled_transactions", resourceCulture);
            }
        }
        
        public static string empty_state_stored_transfers {
            get {
                return ResourceManager.GetString("empty_state_stored_transfers", resourceCulture);
            }
        }
        
        public static string empty_state_transactions {
            get {
                return ResourceManager.GetString("empty_state_transactions", resourceCulture);
            }
        }
        
        public static string error_block_installation_action {
            get {
                return ResourceManager.GetString("error_block_installation_action", resourceCulture);
            }
        }
        
        public static string error_block_installation_title {
            get {
                return ResourceManager.GetString("error_block_installation_title", resourceCulture);
            }
        }
        
        public static string error_connection_insecure_action {
            get {
                return ResourceManager.GetString("error_connection_insecure_action", resourceCulture);
            }
        }
        
        public static string error_connection_insecure_message {
            get {
                return ResourceManager.GetString("error_connection_insecure_message", resourceCulture);
            }
        }
        
        public static string error_connection_insecure_title {
            get {
                return ResourceManager.GetString("error_connection_insecure_title", resourceCulture);
            }
        }
        
        public static string error_connection_lost_action {
            get {
                return ResourceManager.GetString("error_connection_lost_action", resourceCulture);
            }
        }
        
        public static string error_connection_lost_message {
            get {
                return ResourceManager.GetString("error_connection_lost_message", resourceCulture);
            }
        }
        
        public static string error_connection_lost_title {
            get {
                return ResourceManager.GetString("error_connection_lost_title", resourceCulture);
            }
        }
        
        public static string error_disk_full_action {
            get {
                return ResourceManager.GetString("error_disk_full_action", resourceCulture);
            }
        }
        
        public static string error_disk_full_message {
            get {
                return ResourceManager.GetString("error_disk_full_message", resourceCulture);
            }
        }
        
        public static string error_disk_full_title {
            get {
                return ResourceManager.GetString("error_disk_full_title", resourceCulture);
            }
        }
        
        public static string error_no_connection_action {
            get {
                return ResourceManager.GetString("error_no_connection_action", resourceCulture);
            }
        }
        
        public static string error_no_connection_message {
            get {
                return ResourceManager.GetString("error_no_connection_message", resourceCulture);
            }
        }
        
        public static string error_no_connection_title {
            get {
                return ResourceManager.GetString("error_no_connection_title", resourceCulture);
            }
        }
    }
}

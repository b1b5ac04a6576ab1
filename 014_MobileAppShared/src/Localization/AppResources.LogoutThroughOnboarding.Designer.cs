namespace MobileApp.Shared.Localization {
    public partial class AppResources {
        
        public static string logout_close_app {
            get {
                return ResourceManager.GetString("logout_close_app", resourceCulture);
            }
        }
        
        public static string logout_confirmation_toast {
            get {
                return ResourceManager.GetString("logout_confirmation_toast", resourceCulture);
            }
        }
        
        public static string logout_exit {
            get {
                return ResourceManager.GetString("logout_exit", resourceCulture);
            }
        }
        
        public static string logout_logged_out {
            get {
                return ResourceManager.GetString("logout_logged_out", resourceCulture);
            }
        }
        
        public static string logout_login {
            get {
                return ResourceManager.GetString("logout_login", resourceCulture);
            }
        }
        
        public static string logout_manual_installation_block {
            get {
                return ResourceManager.GetString("logout_manual_installation_block", resourceCulture);
            }
        }
        
        public static string message_cancel {
            get {
                return ResourceManager.GetString("message_cancel", resourceCulture);
            }
        }
        
        public static string offices_closed {
            get {
                return ResourceManager.GetString("offices_closed", resourceCulture);
            }
        }
        
        public static string offices_create_appointment {
            get {
                return ResourceManager.GetString("offices_create_appointment", resourceCulture);
            }
        }
        
        public static string offices_employees {
            get {
                return ResourceManager.GetString("offices_employees", resourceCulture);
            }
        }
        
        public static string offices_facilities {
            get {
                return ResourceManager.GetString("offices_facilities", resourceCulture);
            }
        }
        
        public static string offices_navigate_to_office {
            get {
                return ResourceManager.GetString("offices_navigate_to_office", resourceCulture);
            }
        }
        
        public static string offices_open {
            get {
                return ResourceManager.GetString("offices_open", resourceCulture);
            }
        }
        
        public static string offices_open_appointment {
            get {
                return ResourceManager.GetString("offices_open_appointment", resourceCulture);
            }
        }
        
        public static string offices_opening_hours {
            get {
                return ResourceManager.GetString("offices_opening_hours", resourceCulture);
            }
        }
        
        public static string offices_opening_hours_0 {
            get {
                return ResourceManager.GetString("offices_opening_hours_0", resourceCulture);
            }
        }
        
        public static string offices_opening_hours_1 {
            get {
                return ResourceManager.GetString("offices_opening_hours_1", resourceCulture);
            }
        }
        
        public static string offices_opening_hours_2 {
            get {
                return ResourceManager.GetString("offices_opening_hours_2", resourceCulture);
            }
        }
        
        public static string offices_opening_hours_3 {
            get {
                return ResourceManager.GetString("offices_opening_hours_3", resourceCulture);
            }
        }
        
        public static string offices_opening_hours_4 {
            get {
                return ResourceManager.GetString("offices_opening_hours_4", resourceCulture);
            }
        }
        
        public static string offices_opening_hours_5 {
            get {
                return ResourceManager.GetString("offices_opening_hours_5", resourceCulture);
            }
        }
        
        public static string offices_opening_hours_6 {
            get {
                return ResourceManager.GetString("offices_opening_hours_6", resourceCulture);
            }
        }
        
        public static string offices_remove_from_favorites {
            get {
                return ResourceManager.GetString("offices_remove_from_favorites", resourceCulture);
            }
        }
        
        public static string offices_search {
            get {
                return ResourceManager.GetString("offices_search", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_appointment_question {
            get {
                return ResourceManager.GetString("onboarding_aborted_appointment_question", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_become_customer_not_possible {
            get {
                return ResourceManager.GetString("onboarding_aborted_become_customer_not_possible", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_born_in_or_us_citizen {
            get {
                return ResourceManager.GetString("onboarding_aborted_born_in_or_us_citizen", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_cannot_update_personal_data {
            get {
                return ResourceManager.GetString("onboarding_aborted_cannot_update_personal_data", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_create_appointment {
            get {
                return ResourceManager.GetString("onboarding_aborted_create_appointment", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_good_news {
            get {
                return ResourceManager.GetString("onboarding_aborted_good_news", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_cancelled {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_cancelled", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_cancelled_description {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_cancelled_description", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_failed_description {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_failed_description", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_helpdesk {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_helpdesk", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_helpdesk_info {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_helpdesk_info", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_helpdesk_title {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_helpdesk_title", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_issues {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_issues", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_issues_find_office {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_issues_find_office", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_issues_visit {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_issues_visit", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_registration {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_registration", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_registration_info {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_registration_info", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_itsme_registration_info_here {
            get {
                return ResourceManager.GetString("onboarding_aborted_itsme_registration_info_here", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_looking_forward {
            get {
                return ResourceManager.GetString("onboarding_aborted_looking_forward", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_looking_forward_multi {
            get {
                return ResourceManager.GetString("onboarding_aborted_looking_forward_multi", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_multiple_names {
            get {
                return ResourceManager.GetString("onboarding_aborted_multiple_names", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_multiple_names_indication {
            get {
                return ResourceManager.GetString("onboarding_aborted_multiple_names_indication", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_no_card_reader {
            get {
                return ResourceManager.GetString("onboarding_aborted_no_card_reader", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_not_possible {
            get {
                return ResourceManager.GetString("onboarding_aborted_not_possible", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_not_possible_personal_data {
            get {
                return ResourceManager.GetString("onboarding_aborted_not_possible_personal_data", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_not_possible_us {
            get {
                return ResourceManager.GetString("onboarding_aborted_not_possible_us", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_open_jovo {
            get {
                return ResourceManager.GetString("onboarding_aborted_open_jovo", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_outdated_personal_data {
            get {
                return ResourceManager.GetString("onboarding_aborted_outdated_personal_data", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_outside_belgium {
            get {
                return ResourceManager.GetString("onboarding_aborted_outside_belgium", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_personal_data_check {
            get {
                return ResourceManager.GetString("onboarding_aborted_personal_data_check", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_political_exposure {
            get {
                return ResourceManager.GetString("onboarding_aborted_political_exposure", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_remote_office {
            get {
                return ResourceManager.GetString("onboarding_aborted_remote_office", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_right_to_decline {
            get {
                return ResourceManager.GetString("onboarding_aborted_right_to_decline", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_search_offices {
            get {
                return ResourceManager.GetString("onboarding_aborted_search_offices", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_search_offices_multi {
            get {
                return ResourceManager.GetString("onboarding_aborted_search_offices_multi", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_taxibility {
            get {
                return ResourceManager.GetString("onboarding_aborted_taxibility", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_underaged {
            get {
                return ResourceManager.GetString("onboarding_aborted_underaged", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_update_itsme {
            get {
                return ResourceManager.GetString("onboarding_aborted_update_itsme", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_update_itsme_1 {
            get {
                return ResourceManager.GetString("onboarding_aborted_update_itsme_1", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_update_itsme_2 {
            get {
                return ResourceManager.GetString("onboarding_aborted_update_itsme_2", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_update_itsme_3 {
            get {
                return ResourceManager.GetString("onboarding_aborted_update_itsme_3", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_us_person {
            get {
                return ResourceManager.GetString("onboarding_aborted_us_person", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_visit_office {
            get {
                return ResourceManager.GetString("onboarding_aborted_visit_office", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_welcome_to_visit {
            get {
                return ResourceManager.GetString("onboarding_aborted_welcome_to_visit", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_welcome_to_visit_multi {
            get {
                return ResourceManager.GetString("onboarding_aborted_welcome_to_visit_multi", resourceCulture);
            }
        }
        
        public static string onboarding_aborted_welcome_to_visit_short {
            get {
                return ResourceManager.GetString("onboarding_aborted_welcome_to_visit_short", resourceCulture);
            }
        }
        
        public static string onboarding_agreement_available_rules {
            get {
                return ResourceManager.GetString("onboarding_agreement_available_rules", resourceCulture);
            }
        }
        
        public static string onboarding_agreement_correctness {
            get {
                return ResourceManager.GetString("onboarding_agreement_correctness", resourceCulture);
            }
        }
        
        public static string onboarding_agreement_correctness_description {
            get {
                return ResourceManager.GetString("onboarding_agreement_correctness_description", resourceCulture);
            }
        }
        
        public static string onboarding_agreement_customer_relation {
            get {
                return ResourceManager.GetString("onboarding_agreement_customer_relation", resourceCulture);
            }
        }
        
        public static string onboarding_agreement_customer_relation_description {
            get {
                return ResourceManager.GetString("onboarding_agreement_customer_relation_description", resourceCulture);
            }
        }
        
        public static string onboarding_agreement_general_rules {
            get {
                return ResourceManager.GetString("onboarding_agreement_general_rules", resourceCulture);
            }
        }
        
        public static string onboarding_agreement_general_rules_long {
            get {
                return ResourceManager.GetString("onboarding_agreement_general_rules_long", resourceCulture);
            }
        }
        
        public static string onboarding_agreement_i_declare {
            get {
                return ResourceManager.GetString("onboarding_agreement_i_declare", resourceCulture);
            }
        }
        
        public static string onboarding_agreement_online {
            get {
                return ResourceManager.GetString("onboarding_agreement_online", resourceCulture);
            }
        }
        
        public static string onboarding_check_age {
            get {
                return ResourceManager.GetString("onboarding_check_age", resourceCulture);
            }
        }
        
        public static string onboarding_check_id {
            get {
                return ResourceManager.GetString("onboarding_check_id", resourceCulture);
            }
        }
        
        public static string onboarding_check_itsme {
            get {
                return ResourceManager.GetString("onboarding_check_itsme", resourceCulture);
            }
        }
        
        public static string onboarding_check_name {
            get {
                return ResourceManager.GetString("onboarding_check_name", resourceCulture);
            }
        }
        
        public static string onboarding_check_nationality {
            get {
                return ResourceManager.GetString("onboarding_check_nationality", resourceCulture);
            }
        }
        
        public static string onboarding_checkbox_age {
            get {
                return ResourceManager.GetString("onboarding_checkbox_age", resourceCulture);
            }
        }
        
        public static string onboarding_checkbox_id {
            get {
                return ResourceManager.GetString("onboarding_checkbox_id", resourceCulture);
            }
        }
        
        public static string onboarding_checkbox_itsme {
            get {
                return ResourceManager.GetString("onboarding_checkbox_itsme", resourceCulture);
            }
        }
        
        public static string onboarding_checkbox_name {
            get {
                return ResourceManager.GetString("onboarding_checkbox_name", resourceCulture);
            }
        }
        
        public static string onboarding_checkbox_nationality {
            get {
                return ResourceManager.GetString("onboarding_checkbox_nationality", resourceCulture);
            }
        }
        
        public static string onboarding_communication {
            get {
                return ResourceManager.GetString("onboarding_communication", resourceCulture);
            }
        }
        
        public static string onboarding_communication_channel_preference {
            get {
                return ResourceManager.GetString("onboarding_communication_channel_preference", resourceCulture);
            }
        }
        
        public static string onboarding_communication_channel_preference_info {
            get {
                return ResourceManager.GetString("onboarding_communication_channel_preference_info", resourceCulture);
            }
        }
        
        public static string onboarding_communication_commercial {
            get {
                return ResourceManager.GetString("onboarding_communication_commercial", resourceCulture);
            }
        }
        
        public static string onboarding_communication_commercial_info {
            get {
                return ResourceManager.GetString("onboarding_communication_commercial_info", resourceCulture);
            }
        }
        
        public static string onboarding_communication_default_description {
            get {
                return ResourceManager.GetString("onboarding_communication_default_description", resourceCulture);
            }
        }
        
        public static string onboarding_communication_domain_credit {
            get {
                return ResourceManager.GetString("onboarding_communication_domain_credit", resourceCulture);
            }
        }
        
        public static string onboarding_communication_domain_daily_banking {
            get {
                return ResourceManager.GetString("onboarding_communication_domain_daily_banking", resourceCulture);
            }
        }
        
        public static string onboarding_communication_domain_insurance {
            get {
                return ResourceManager.GetString("onboarding_communication_domain_insurance", resourceCulture);
            }
        }
        
        public static string onboarding_communication_domain_non_product {
            get {
                return ResourceManager.GetString("onboarding_communication_domain_non_product", resourceCulture);
            }
        }
        
        public static string onboarding_communication_domain_non_product_description {
            get {
                return ResourceManager.GetString("onboarding_communication_domain_non_product_description", resourceCulture);
            }
        }
        
        public static string onboarding_communication_domain_savings_investments {
            get {
                return ResourceManager.GetString("onboarding_communication_domain_savings_investments", resourceCulture);
            }
        }
        
        public static string onboarding_communication_how {
            get {
                return ResourceManager.GetString("onboarding_communication_how", resourceCulture);
            }
        }
        
        public static string onboarding_communication_how_email {
            get {
                return ResourceManager.GetString("onboarding_communication_how_email", resourceCulture);
            }
        }
        
        public static string onboarding_communication_how_online {
            get {
                return ResourceManager.GetString("onboarding_communication_how_online", resourceCulture);
            }
        }
        
        public static string onboarding_communication_info {
            get {
                return ResourceManager.GetString("onboarding_communication_info", resourceCulture);
            }
        }
        
        public static string onboarding_communication_non_product_bound {
            get {
                return ResourceManager.GetString("onboarding_communication_non_product_bound", resourceCulture);
            }
        }
        
        public static string onboarding_communication_non_product_bound_summation {
            get {
                return ResourceManager.GetString("onboarding_communication_non_product_bound_summation", resourceCulture);
            }
        }
        
        public static string onboarding_communication_personal_data_processing {
            get {
                return ResourceManager.GetString("onboarding_communication_personal_data_processing", resourceCulture);
            }
        }
        
        public static string onboarding_communication_personal_data_processing_description {
            get {
                return ResourceManager.GetString("onboarding_communication_personal_data_processing_description", resourceCulture);
            }
        }
        
        public static string onboarding_communication_personalized_info {
            get {
                return ResourceManager.GetString("onboarding_communication_personalized_info", resourceCulture);
            }
        }
        
        public static string onboarding_communication_personalized_info_description {
            get {
                return ResourceManager.GetString("onboarding_communication_personalized_info_description", resourceCulture);
            }
        }
        
        public static string onboarding_communication_preferences {
            get {
                return ResourceManager.GetString("onboarding_communication_preferences", resourceCulture);
            }
        }
        
        public static string onboarding_communication_product_bound {
            get {
                return ResourceManager.GetString("onboarding_communication_product_bound", resourceCulture);
            }
        }
        
        public static string onboarding_communication_product_bound_summation {
            get {
                return ResourceManager.GetString("onboarding_communication_product_bound_summation", resourceCulture);
            }
        }
        
        public static string onboarding_communication_products {
            get {
                return ResourceManager.GetString("onboarding_communication_products", resourceCulture);
            }
        }
        
        public static string onboarding_communication_products_info {
            get {
                return ResourceManager.GetString("onboarding_communication_products_info", resourceCulture);
            }
        }
        
        public static string onboarding_communication_products_info_compact {
            get {
                return ResourceManager.GetString("onboarding_communication_products_info_compact", resourceCulture);
            }
        }
        
        public static string onboarding_communication_what {
            get {
                return ResourceManager.GetString("onboarding_communication_what", resourceCulture);
            }
        }
        
        public static string onboarding_communication_what_default {
            get {
                return ResourceManager.GetString("onboarding_communication_what_default", resourceCulture);
            }
        }
        
        public static string onboarding_communication_what_default_info {
            get {
                return ResourceManager.GetString("onboarding_communication_what_default_info", resourceCulture);
            }
        }
        
        public static string onboarding_communication_what_manual_choice {
            get {
                return ResourceManager.GetString("onboarding_communication_what_manual_choice", resourceCulture);
            }
        }
        
        public static string onboarding_communication_what_per_domain {
            get {
                return ResourceManager.GetString("onboarding_communication_what_per_domain", resourceCulture);
            }
        }
        
        public static string onboarding_communication_what_read_here {
            get {
                return ResourceManager.GetString("onboarding_communication_what_read_here", resourceCulture);
            }
        }
        
        public static string onboarding_communication_which_domains {
            get {
                return ResourceManager.GetString("onboarding_communication_which_domains", resourceCulture);
            }
        }
        
        public static string onboarding_completed_description_1 {
            get {
                return ResourceManager.GetString("onboarding_completed_description_1", resourceCulture);
            }
        }
        
        public static string onboarding_completed_description_2 {
            get {
                return ResourceManager.GetString("onboarding_completed_description_2", resourceCulture);
            }
        }
        
        public static string onboarding_completed_description_3 {
            get {
                return ResourceManager.GetString("onboarding_completed_description_3", resourceCulture);
            }
        }
        
        public static string onboarding_completed_header_1 {
            get {
                return ResourceManager.GetString("onboarding_completed_header_1", resourceCulture);
            }
        }
        
        public static string onboarding_completed_header_2 {
            get {
                return ResourceManager.GetString("onboarding_completed_header_2", resourceCulture);
            }
        }
        
        public static string onboarding_country_of_birth_selection {
            get {
                return ResourceManager.GetString("onboarding_country_of_birth_selection", resourceCulture);
            }
        }
        
        public static string onboarding_creation_error {
            get {
                return ResourceManager.GetString("onboarding_creation_error", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_action_exit {
            get {
                return ResourceManager.GetString("onboarding_customer_already_action_exit", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_action_reactivate {
            get {
                return ResourceManager.GetString("onboarding_customer_already_action_reactivate", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_action_register {
            get {
                return ResourceManager.GetString("onboarding_customer_already_action_register", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_description_exit {
            get {
                return ResourceManager.GetString("onboarding_customer_already_description_exit", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_description_no_action {
            get {
                return ResourceManager.GetString("onboarding_customer_already_description_no_action", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_description_reactivate {
            get {
                return ResourceManager.GetString("onboarding_customer_already_description_reactivate", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_description_register {
            get {
                return ResourceManager.GetString("onboarding_customer_already_description_register", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_title_customer_before {
            get {
                return ResourceManager.GetString("onboarding_customer_already_title_customer_before", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_title_customer_now {
            get {
                return ResourceManager.GetString("onboarding_customer_already_title_customer_now", resourceCulture);
            }
        }
        
        public static string onboarding_customer_already_title_refused {
            get {
                return ResourceManager.GetString("onboarding_customer_already_title_refused", resourceCulture);
            }
        }
        
        public static string onboarding_existing_customer {
            get {
                return ResourceManager.GetString("onboarding_existing_customer", resourceCulture);
            }
        }
        
        public static string onboarding_find_office {
            get {
                return ResourceManager.GetString("onboarding_find_office", resourceCulture);
            }
        }
        
        public static string onboarding_get_to_work {
            get {
                return ResourceManager.GetString("onboarding_get_to_work", resourceCulture);
            }
        }
        
        public static string onboarding_intro_bullet_account_info {
            get {
                return ResourceManager.GetString("onboarding_intro_bullet_account_info", resourceCulture);
            }
        }
        
        public static string onboarding_intro_bullet_other {
            get {
                return ResourceManager.GetString("onboarding_intro_bullet_other", resourceCulture);
            }
        }
        
        public static string onboarding_intro_bullet_transfers {
            get {
                return ResourceManager.GetString("onboarding_intro_bullet_transfers", resourceCulture);
            }
        }
        
        public static string onboarding_intro_new_customer {
            get {
                return ResourceManager.GetString("onboarding_intro_new_customer", resourceCulture);
            }
        }
        
        public static string onboarding_intro_text {
            get {
                return ResourceManager.GetString("onboarding_intro_text", resourceCulture);
            }
        }
        
        public static string onboarding_intro_text_info_1 {
            get {
                return ResourceManager.GetString("onboarding_intro_text_info_1", resourceCulture);
            }
        }
        
        public static string onboarding_intro_text_info_2 {
            get {
                return ResourceManager.GetString("onboarding_intro_text_info_2", resourceCulture);
            }
        }
        
        public static string onboarding_intro_text_info_sepa {
            get {
                return ResourceManager.GetString("onboarding_intro_text_info_sepa", resourceCulture);
            }
        }
        
        public static string onboarding_itsme_helpdesk {
            get {
                return ResourceManager.GetString("onboarding_itsme_helpdesk", resourceCulture);
            }
        }
        
        public static string onboarding_itsme_info {
            get {
                return ResourceManager.GetString("onboarding_itsme_info", resourceCulture);
            }
        }
        
        public static string onboarding_itsme_language_difference {
            get {
                return ResourceManager.GetString("onboarding_itsme_language_difference", resourceCulture);
            }
        }
        
        public static string onboarding_legal_representative {
            get {
                return ResourceManager.GetString("onboarding_legal_representative", resourceCulture);
            }
        }
        
        public static string onboarding_legal_representative_description {
            get {
                return ResourceManager.GetString("onboarding_legal_representative_description", resourceCulture);
            }
        }
        
        public static string onboarding_new_customer {
            get {
                return ResourceManager.GetString("onboarding_new_customer", resourceCulture);
            }
        }
        
        public static string onboarding_no_what_now {
            get {
                return ResourceManager.GetString("onboarding_no_what_now", resourceCulture);
            }
        }
        
        public static string onboarding_office_near_zip_code {
            get {
                return ResourceManager.GetString("onboarding_office_near_zip_code", resourceCulture);
            }
        }
        
        public static string onboarding_office_selection {
            get {
                return ResourceManager.GetString("onboarding_office_selection", resourceCulture);
            }
        }
        
        public static string onboarding_office_selection_appointment {
            get {
                return ResourceManager.GetString("onboarding_office_selection_appointment", resourceCulture);
            }
        }
        
        public static string onboarding_office_selection_title {
            get {
                return ResourceManager.GetString("onboarding_office_selection_title", resourceCulture);
            }
        }
        
        public static string onboarding_open_itsme {
            get {
                return ResourceManager.GetString("onboarding_open_itsme", resourceCulture);
            }
        }
        
        public static string onboarding_outdated {
            get {
                return ResourceManager.GetString("onboarding_outdated", resourceCulture);
            }
        }
        
        public static string onboarding_outside_belgium {
            get {
                return ResourceManager.GetString("onboarding_outside_belgium", resourceCulture);
            }
        }
        
        public static string onboarding_outside_belgium_info {
            get {
                return ResourceManager.GetString("onboarding_outside_belgium_info", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data {
            get {
                return ResourceManager.GetString("onboarding_personal_data", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_address {
            get {
                return ResourceManager.GetString("onboarding_personal_data_address", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_country_of_birth {
            get {
                return ResourceManager.GetString("onboarding_personal_data_country_of_birth", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_date_of_birth {
            get {
                return ResourceManager.GetString("onboarding_personal_data_date_of_birth", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_date_of_birth_placeholder {
            get {
                return ResourceManager.GetString("onboarding_personal_data_date_of_birth_placeholder", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_edit_email {
            get {
                return ResourceManager.GetString("onboarding_personal_data_edit_email", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_edit_phone {
            get {
                return ResourceManager.GetString("onboarding_personal_data_edit_phone", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_email {
            get {
                return ResourceManager.GetString("onboarding_personal_data_email", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_firstname {
            get {
                return ResourceManager.GetString("onboarding_personal_data_firstname", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_gender {
            get {
                return ResourceManager.GetString("onboarding_personal_data_gender", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_info {
            get {
                return ResourceManager.GetString("onboarding_personal_data_info", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_itsme_contact {
            get {
                return ResourceManager.GetString("onboarding_personal_data_itsme_contact", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_itsme_correct {
            get {
                return ResourceManager.GetString("onboarding_personal_data_itsme_correct", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_itsme_edit {
            get {
                return ResourceManager.GetString("onboarding_personal_data_itsme_edit", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_itsme_identity {
            get {
                return ResourceManager.GetString("onboarding_personal_data_itsme_identity", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_itsme_refresh {
            get {
                return ResourceManager.GetString("onboarding_personal_data_itsme_refresh", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_itsme_refresh_if_necessary {
            get {
                return ResourceManager.GetString("onboarding_personal_data_itsme_refresh_if_necessary", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_itsme_title {
            get {
                return ResourceManager.GetString("onboarding_personal_data_itsme_title", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_name {
            get {
                return ResourceManager.GetString("onboarding_personal_data_name", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_nationality {
            get {
                return ResourceManager.GetString("onboarding_personal_data_nationality", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_phone {
            get {
                return ResourceManager.GetString("onboarding_personal_data_phone", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_place_of_birth {
            get {
                return ResourceManager.GetString("onboarding_personal_data_place_of_birth", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_ssn {
            get {
                return ResourceManager.GetString("onboarding_personal_data_ssn", resourceCulture);
            }
        }
        
        public static string onboarding_personal_data_title {
            get {
                return ResourceManager.GetString("onboarding_personal_data_title", resourceCulture);
            }
        }
        
        public static string onboarding_political_exposure_info {
            get {
                return ResourceManager.GetString("onboarding_political_exposure_info", resourceCulture);
            }
        }
        
        public static string onboarding_politically_exposed {
            get {
                return ResourceManager.GetString("onboarding_politically_exposed", resourceCulture);
            }
        }
        
        public static string onboarding_politically_exposed_example {
            get {
                return ResourceManager.GetString("onboarding_politically_exposed_example", resourceCulture);
            }
        }
        
        public static string onboarding_politically_exposed_example_title {
            get {
                return ResourceManager.GetString("onboarding_politically_exposed_example_title", resourceCulture);
            }
        }
        
        public static string onboarding_privacy {
            get {
                return ResourceManager.GetString("onboarding_privacy", resourceCulture);
            }
        }
        
        public static string onboarding_privacy_accept {
            get {
                return ResourceManager.GetString("onboarding_privacy_accept", resourceCulture);
            }
        }
        
        public static string onboarding_privacy_consult {
            get {
                return ResourceManager.GetString("onboarding_privacy_consult", resourceCulture);
            }
        }
        
        public static string onboarding_privacy_disagree {
            get {
                return ResourceManager.GetString("onboarding_privacy_disagree", resourceCulture);
            }
        }
        
        public static string onboarding_privacy_you_can {
            get {
                return ResourceManager.GetString("onboarding_privacy_you_can", resourceCulture);
            }
        }
        
        public static string onboarding_prospect_creation {
            get {
                return ResourceManager.GetString("onboarding_prospect_creation", resourceCulture);
            }
        }
        
        public static string onboarding_registration_checks_description {
            get {
                return ResourceManager.GetString("onboarding_registration_checks_description", resourceCulture);
            }
        }
        
        public static string onboarding_registration_checks_not_applicable {
            get {
                return ResourceManager.GetString("onboarding_registration_checks_not_applicable", resourceCulture);
            }
        }
        
        public static string onboarding_registration_checks_what_now {
            get {
                return ResourceManager.GetString("onboarding_registration_checks_what_now", resourceCulture);
            }
        }
        
        public static string onboarding_registration_description {
            get {
                return ResourceManager.GetString("onboarding_registration_description", resourceCulture);
            }
        }
    }
}

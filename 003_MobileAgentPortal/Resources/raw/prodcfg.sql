-- prodcfg: product configuration (DBType.Configuration); schema read by Queries.cs / DRABEVODatabase*.cs, rows for product CAN1 in TX.

-- catalogue (states and categories are dropped and re-created from the login response, same shape as sqlite-net's CreateTable)
CREATE TABLE states ("id" integer, "state_cd" varchar, "state_descr" varchar);
CREATE TABLE categories ("id" integer, "category_name" varchar, "category_order" integer, "STP" integer, "rate_table" varchar,
  "age_calc" varchar, "policy_split" integer, "app_split" integer, "quote_calc" varchar, "beneficiaries" integer, "payor" integer,
  "owner" integer, "copy_riders" integer, "copy_spouse" varchar, "built_chart" varchar, "quote_layout" varchar);
CREATE TABLE products (id integer, product_code varchar, marketing_name varchar, company_code varchar, category_id integer,
  product_order integer, product_type varchar, lob varchar, build_chart varchar);
CREATE TABLE products_by_state (id integer, state_id integer, product_id integer, min_issue_amt integer, max_issue_amt integer,
  min_age integer, max_age integer, increment integer, model integer, production integer, market_code varchar,
  appl_form varchar, brochure varchar, outline_form varchar);
CREATE TABLE categories_by_state (id integer, state_id integer, category_id integer, min_age float, max_age integer);
CREATE VIEW ProductsByAgentState AS
  SELECT DISTINCT c.id AS catid, c.category_name, p.id AS prodid, p.product_code, p.marketing_name, p.company_code, s.state_cd,
    cs.min_age, cs.max_age, c.category_order, c.quote_layout, p.lob
  FROM products p JOIN categories c ON c.id = p.category_id JOIN categories_by_state cs ON cs.category_id = c.id
    JOIN products_by_state ps ON ps.product_id = p.id JOIN states s ON s.id = ps.state_id AND s.id = cs.state_id;
CREATE TABLE agent_category (id integer, agent_code varchar, category_id integer);
CREATE TABLE portaloutput_product (id integer, product_code varchar, property varchar);
CREATE TABLE app_banners (id integer, image_type varchar, file_name varchar, file_image blob, image_link varchar, agent_prefix varchar);
INSERT INTO states VALUES (44, 'TX', 'Texas');
INSERT INTO categories (id, category_name, category_order, rate_table) VALUES (10, 'Cancer', 1, 'PKRTS_PKRTSRAT_CA');
INSERT INTO products VALUES (101, 'CAN1', 'Cancer Plan', '01', 10, 1, 'B', 'H', NULL);
INSERT INTO products_by_state (id, state_id, product_id, min_age, max_age, appl_form, brochure, outline_form) VALUES (1, 44, 101, 18, 64, 'CAN-TX', '', '');
INSERT INTO categories_by_state VALUES (1, 44, 10, 18, 64);

-- configuration read by DrivenBehavior classes (empty)
CREATE TABLE config_constants (id integer, const_key varchar, const_name varchar, const_value varchar);
CREATE TABLE upsell_config (id integer, product_code varchar, upsell_product_code varchar, benefit_amount integer, benefit_mode varchar);
CREATE TABLE t_ap_build_chart (id integer, height integer, weight_min integer, weight_max integer, weight_pref_min integer, weight_pref_max integer);
CREATE TABLE t_ap_build_chart_cancer (id integer, gender varchar, height integer, weight_min integer, weight_max integer);
CREATE TABLE gi_info_by_state (id integer, state_id integer, gi_pref_require_nonSmoker integer, gi_pref_require_validWeight integer,
  allow_skip_smoker_q integer, allow_skip_weight_q integer);

-- benefits: one base coverage CAN1, 1-5 units of 1000, ages 18-64, all states, repriced on a mode change (MODALIZED);
-- the category's Spouse question adds the spouse, who gets a copy of CAN1 (ATTACH_TO 'IN', copy_spouse not 'True')
CREATE TABLE PCOMP_GWCMPAUX (PRODUCT_ID varchar, ACTION_IND varchar, AVAILABLE_WEB varchar, BAND varchar, SEX_CODE varchar,
  SEX_CODE_VARIANCE varchar, UWCLS varchar, UWCLS_VARIANCE varchar, AREA_ID varchar, AREA_ID_VARIANCE varchar, KDEF varchar,
  KDEF_VARIANCE varchar, IS_MODIFIER varchar, BAND_LIMITS varchar, AREA_ID_CONTROL varchar, AREA_ID_DISPLAY varchar,
  INCREMENT_USE varchar, UW_CLASS_USE varchar, COMPONENT_NUMBER integer, ISSUE_STATE varchar, TAX_QUAL_CODE varchar,
  SUB_TYPE integer, END_DATE integer, DISPLAY_NAME varchar, CONTROL_TYPE varchar, DISPLAY_FOR_INSURED varchar,
  DISPLAY_FOR_SPOUSE varchar, ATTACH_TO varchar, MIN_ISSUE_AMT_WEB integer, MAX_ISSUE_AMT_WEB integer, MIN_ISSUE_AGE_WEB integer,
  MAX_ISSUE_AGE_WEB integer, ADD_BEN_VALUE varchar, VALUE_OF_BEN_UNIT numeric, VALUE_TYPE varchar, COMBINE_PREMIUM_WITH varchar,
  DISPLAY_ORDER integer, MODALIZED varchar, COVERAGE_ID varchar, COMPONENT_TYPE varchar, COVERAGE_DESC varchar, RIDER_BASIS varchar,
  MIN_ISSUE_AGE integer, MAX_ISSUE_AGE integer, FACE_TYPE varchar, MANDATORY_FLAG varchar, STATE_EXCLUSION varchar,
  APPLICATION_FEE float, KDEF_DISPLAY varchar, KDEF_MULTIPLE varchar, ZERO_PREMIUM_RIDER varchar, LINE_OF_BUS varchar);
CREATE TABLE PSTATCOM (COMPONENT_NUMBER integer, IDENT varchar, PRODUCT_ID varchar);
CREATE TABLE KeyDefinitions (IDENT varchar, KD_KEY varchar, question_name varchar, KD_DEF varchar, KD_VALUE varchar, DISP_NAME varchar,
  CONTROL_TYPE varchar, ADD_BEN_VALUE varchar, DISPLAY_WEB varchar, DISPLAY_FIRST varchar, AFFECT_RATES varchar, DESC_NUM integer,
  DEFAULT_SET varchar, KEY_NUM integer, IS_VARIANCE varchar);
CREATE TABLE PKDEF_GWKDFAUX (GWKDFAUX_KEY0 blob, IDENT varchar, KDEF_TYPE varchar, KEY_NUM integer, DESC_NUM integer, DISP_NAME varchar,
  CONTROL_TYPE varchar, ADD_BEN_VALUE varchar, DISPLAY_WEB varchar, DISPLAY_FIRST varchar, KDEF_DESC varchar, AFFECT_RATES varchar,
  DEFAULT_SET varchar, IS_VARIANCE varchar);
CREATE TABLE kd_values (kd_ident varchar, kd_display varchar, state_id varchar);
CREATE TABLE benefit_values (id integer, coverage_code varchar, state varchar, value integer, display varchar, min_age integer,
  max_age integer, kdef_set varchar);
CREATE TABLE benefit_add_values (id integer, benefit_code varchar, benefit_code_to_set varchar);
CREATE TABLE benefit_add_value_amounts (id integer, benefit_code varchar, benefit_code_to_set varchar);
CREATE TABLE category_quote_info (id integer, category_id integer, quote_question_id integer, display_name varchar,
  product_code_exclusions varchar, display_condition varchar);
CREATE TABLE quote_questions (id integer, question_name varchar, type varchar, control_type varchar, encrypted integer, validation_type varchar);
CREATE TABLE quote_question_values (id integer, question_id integer, question_value varchar, question_text varchar,
  question_min_value integer, question_max_value integer, question_increment integer, fieldval_order integer);
CREATE TABLE GWCEXPUAX (COVERAGE_ID varchar, SEQ integer, IDX integer, UWCLS_CODE varchar, UWCLS_DESC varchar, UWCLS_RATED varchar,
  UWCLS_DISP varchar, CONTROL_TYPE varchar, CEXPUAX_KEY0 blob);
CREATE TABLE UWCLSFields (id integer, display_name varchar, control_type varchar, uw_def_value varchar, uw_def_text varchar,
  fieldval_order integer, min_value integer, max_value integer, increment integer, product_code varchar, validation_type varchar);
INSERT INTO quote_questions (id, question_name, type, control_type) VALUES (1, 'Spouse', 'text', 'checkbox');
INSERT INTO category_quote_info (id, category_id, quote_question_id, display_name) VALUES (1, 10, 1, 'Add Spouse');
INSERT INTO PCOMP_GWCMPAUX VALUES ('CAN1', '', 'Y', 'N', 'N', 'N', 'N', 'N', 'N', 'N', 'N', 'N', 'N', '', '', '', '', '', 1, '@@', '',
  0, 20991231, 'Cancer Plan', 'select', 'Y', 'N', 'IN', 1, 5, 18, 64, '', 1000, 'U', '', 1, 'Y', 'CAN1', 'B', 'Cancer Plan', '',
  18, 64, '', 'N', 'N', 0, 'N', 'N', 'N', 'H');

-- rating: segment CAN1 (PCOVRSGT SEQ 1), mode rule M1 at PSEGT.SEGT_DATA chars 76-85, PMODE factors, annual rate per unit by SEQ = age + 1
CREATE TABLE PCOVRSGT (COVERAGE_ID varchar, SEQ integer, SEGT_FLAG varchar, SEGT_ID varchar, COVR_KEY0 blob);
CREATE TABLE PSUBSSEG (COVERAGE_ID varchar, TYPE_FLAG varchar, TYPE_FIELD varchar, ISSUE_DATE integer, SEX_CODE varchar, SEQ integer,
  SEGT_FLAG varchar, SEGT_ID varchar);
CREATE TABLE PSEGT (SEGMENT_ID varchar, SEGT_TYPE varchar, SEGT_DATA blob);
CREATE TABLE PMODE (FORM_NUMBER varchar, MODE_RULE varchar, MONTHLY_FACTOR float, MONTHLY_FEE float, QUARTERLY_FACTOR float,
  QUARTERLY_FEE float, SEM_ANNUAL_FACTOR float, SEMI_ANNUAL_FEE float, NINETHLY_FACTOR float, NINETHLY_FEE float, TENTHLY_FACTOR float,
  TENTHLY_FEE float, MONTHLY_26_FACTOR float, MONTHLY_26_FEE float, MONTHLY_52_FACTOR float, MONTHLY_52_FEE float,
  THIRTEENTHLY_FACT float, THIRTEENTHLY_FEE float, WEEKLY_FACTOR float, WEEKLY_FEE float, BIWEEKLY_FACTOR float, BIWEEKLY_FEE float);
CREATE TABLE PCONT (RECORD_TYPE varchar, RECORD_SEQ integer, COVERAGE_ID varchar, TYPE_FLAG varchar, TYPE_FIELD varchar,
  ISSUE_DATE integer, SEX_CODE varchar, CONTINUE_FLAG varchar, MOD_CODER varchar, MOD_DATE integer, MOD_TIME integer,
  REDEFINE_AREA blob, CONT_UPD_COUNT integer, CONT_KEY0 blob, ROW_COLUMN blob);
CREATE TABLE PKSTA (RECORD_TYPE varchar, KEY_DEFINTION_ID varchar, SEGMENT_ID varchar, SEGMENT_TYPE varchar, EFFECTIVE_DATE integer,
  VARIANCE_ID varchar, STATE_CODE varchar, BASE_RATE_GUAR_MNS integer, APPROVAL_DATE integer);
CREATE TABLE PKVAR (IDENT varchar, SEGMENT_ID varchar, SEGMENT_TYPE varchar, EFFECTIVE_DATE integer, VARIANCE_ID varchar,
  RATE_TYPE varchar, KEY_MODIFIER varchar, SEX_CODE varchar, UWCLS varchar, BAND varchar, STATE varchar, AREA_ID varchar,
  KEY_01 varchar, KEY_02 varchar, KEY_03 varchar, KEY_04 varchar);
CREATE TABLE PKRTS_PKRTSRAT_CA (WKVAR_KEY varchar DEFAULT '', AGE integer, SEX_CODE varchar DEFAULT 'U', UWCLS varchar DEFAULT '',
  BAND integer DEFAULT 0, STATE varchar, AREA_ID integer DEFAULT 0, KEY_01_THRU_25 varchar DEFAULT '', KEY_01 integer DEFAULT 0,
  KEY_02 integer DEFAULT 0, KEY_03 integer DEFAULT 0, KEY_04 integer DEFAULT 0, RECORD_SEQ integer, SEQ integer, RATE float,
  KRTS_KEY0 blob, KEY_DEFINTION_ID varchar DEFAULT '', SEGMENT_ID varchar, SEGT_TYPE varchar, EFFECTIVE_DATE integer DEFAULT 20200101,
  VARIANCE_ID varchar DEFAULT '', PKRTS_KRTS_KEY0 blob);
CREATE TABLE PKRTS_PKRTSRAT AS SELECT * FROM PKRTS_PKRTSRAT_CA WHERE 0;
CREATE TABLE PKRTS_PKRTSRAT_AC AS SELECT * FROM PKRTS_PKRTSRAT_CA WHERE 0;
CREATE TABLE PKRTS_PKRTSRAT_CC AS SELECT * FROM PKRTS_PKRTSRAT_CA WHERE 0;
CREATE TABLE PKRTS_PKRTSRAT_CE AS SELECT * FROM PKRTS_PKRTSRAT_CA WHERE 0;
CREATE TABLE PKRTS_PKRTSRAT_HH AS SELECT * FROM PKRTS_PKRTSRAT_CA WHERE 0;
CREATE TABLE PKRTS_PKRTSRAT_MS AS SELECT * FROM PKRTS_PKRTSRAT_CA WHERE 0;
CREATE TABLE PAAGERAT (COVERAGE_ID varchar, TYPE_CODE varchar, SEX varchar, BAND varchar, UWCLS varchar, RECORD_SEQ integer, SEQ integer,
  VALUE_INFO float, VALUE_FLOAT float);
CREATE TABLE PAAGERAT_FE AS SELECT * FROM PAAGERAT WHERE 0;
INSERT INTO PCOVRSGT VALUES ('CAN1', 1, '', 'CAN1', NULL);
INSERT INTO PSEGT VALUES ('CAN1', 'PR', printf('%75sM1', ''));
INSERT INTO PMODE (FORM_NUMBER, MODE_RULE, MONTHLY_FACTOR, QUARTERLY_FACTOR, SEM_ANNUAL_FACTOR) VALUES
  ('PAC', 'M1', 0.0875, 0, 0), ('DIR', 'M1', 0, 0.26, 0.51);
INSERT INTO PKRTS_PKRTSRAT_CA (SEGMENT_ID, SEGT_TYPE, STATE, RECORD_SEQ, SEQ, AGE, RATE) VALUES
  ('CAN1','PR','@@',1,19,18,12.00), ('CAN1','PR','@@',1,20,19,12.50), ('CAN1','PR','@@',1,21,20,13.00), ('CAN1','PR','@@',1,22,21,13.50), ('CAN1','PR','@@',1,23,22,14.00), ('CAN1','PR','@@',1,24,23,14.50),
  ('CAN1','PR','@@',1,25,24,15.00), ('CAN1','PR','@@',1,26,25,15.50), ('CAN1','PR','@@',1,27,26,16.00), ('CAN1','PR','@@',1,28,27,16.50), ('CAN1','PR','@@',1,29,28,17.00), ('CAN1','PR','@@',1,30,29,17.50),
  ('CAN1','PR','@@',1,31,30,18.00), ('CAN1','PR','@@',1,32,31,18.50), ('CAN1','PR','@@',1,33,32,19.00), ('CAN1','PR','@@',1,34,33,19.50), ('CAN1','PR','@@',1,35,34,20.00), ('CAN1','PR','@@',1,36,35,20.50),
  ('CAN1','PR','@@',1,37,36,21.00), ('CAN1','PR','@@',1,38,37,21.50), ('CAN1','PR','@@',1,39,38,22.00), ('CAN1','PR','@@',1,40,39,22.50), ('CAN1','PR','@@',1,41,40,23.00), ('CAN1','PR','@@',1,42,41,23.50),
  ('CAN1','PR','@@',1,43,42,24.00), ('CAN1','PR','@@',1,44,43,24.50), ('CAN1','PR','@@',1,45,44,25.00), ('CAN1','PR','@@',1,46,45,25.50), ('CAN1','PR','@@',1,47,46,26.00), ('CAN1','PR','@@',1,48,47,26.50),
  ('CAN1','PR','@@',1,49,48,27.00), ('CAN1','PR','@@',1,50,49,27.50), ('CAN1','PR','@@',1,51,50,28.00), ('CAN1','PR','@@',1,52,51,28.50), ('CAN1','PR','@@',1,53,52,29.00), ('CAN1','PR','@@',1,54,53,29.50),
  ('CAN1','PR','@@',1,55,54,30.00), ('CAN1','PR','@@',1,56,55,30.50), ('CAN1','PR','@@',1,57,56,31.00), ('CAN1','PR','@@',1,58,57,31.50), ('CAN1','PR','@@',1,59,58,32.00), ('CAN1','PR','@@',1,60,59,32.50),
  ('CAN1','PR','@@',1,61,60,33.00), ('CAN1','PR','@@',1,62,61,33.50), ('CAN1','PR','@@',1,63,62,34.00), ('CAN1','PR','@@',1,64,63,34.50), ('CAN1','PR','@@',1,65,64,35.00);

-- application screens: html_file = page class; screens 7, 8 and 11 are fixed in the code
CREATE TABLE app_screens (id integer, description varchar, repeat_for_products integer, mobile integer, web integer, html_file varchar);
CREATE TABLE category_screens (id integer, category_id integer, screen_id integer, screen_order integer, is_condition integer);
CREATE TABLE app_screen_sections (id integer, description varchar, screen_id integer, mapping_name_type varchar);
CREATE TABLE category_screen_sections (id integer, category_id integer, screen_section_id integer, screen_section_order integer,
  screen_section_is_condition_display integer, screen_section_condition_display varchar);
CREATE TABLE app_questions (id integer, question_name varchar, type varchar, control_type varchar, encrypted integer, section_id integer,
  "order" integer, display_name varchar, mapping_object varchar, mapping_field varchar);
CREATE TABLE app_question_values (id integer, question_id integer, question_value varchar, question_text varchar,
  question_min_value integer, question_max_value integer, question_increment integer, fieldval_order integer);
CREATE TABLE category_questions (id integer, category_id integer, question_id integer, question_order integer,
  question_is_condition_display integer, question_condition_display varchar, question_is_condition_required integer,
  question_condition_required varchar, question_is_required integer);
INSERT INTO app_screens VALUES
  (1, 'Personal Information', 0, 1, 1, 'personalInfo'), (2, 'Health Questions', 1, 1, 1, 'Underwriting'),
  (3, 'Replacement', 1, 1, 1, 'replacementPage'), (4, 'Disclosure', 1, 1, 1, 'disclosurePage'),
  (5, 'Outline of Coverage', 1, 1, 1, 'OOCPage'), (6, 'Authorization', 1, 1, 1, 'authorizationPage'),
  (7, 'Delivery Consent', 0, 1, 1, 'deliveryConsentPage'), (8, 'Electronic Consent', 0, 1, 1, 'electronicConsentPage'),
  (9, 'Payment Information', 0, 1, 1, 'bankPage'), (10, 'Verification Reminder', 0, 1, 1, 'verificationReminderPage'),
  (11, 'Submission', 0, 1, 1, 'submissionPage'), (12, 'LANDEZO Membership', 0, 1, 1, 'LANDEZOMembership'),
  (13, 'Apptical', 0, 1, 1, 'AppticalPage'), (14, 'AML', 0, 1, 1, 'AMLPage'), (15, 'Confirmation', 0, 1, 1, 'Confirmation');
INSERT INTO category_screens VALUES
  (1, 10, 1, 10, 0), (2, 10, 2, 20, 0), (3, 10, 3, 30, 0), (4, 10, 4, 40, 0), (5, 10, 6, 50, 0), (6, 10, 5, 60, 0), (7, 10, 12, 70, 0),
  (8, 10, 13, 80, 0), (9, 10, 14, 90, 0), (10, 10, 9, 100, 0), (11, 10, 7, 110, 0), (12, 10, 10, 120, 0), (13, 10, 15, 130, 0),
  (14, 10, 8, 140, 0), (15, 10, 11, 150, 0);
INSERT INTO app_screen_sections VALUES
  (1, 'Applicant Information', 1, 'IN'), (2, 'Applicant Address', 1, 'IN'), (3, 'Health Questions', 2, 'IN'),
  (4, 'Replacement of Existing Coverage', 3, 'IN'), (5, 'Disclosure', 4, 'IN'), (6, 'Outline of Coverage', 5, 'IN'),
  (7, 'Authorization', 6, 'IN'), (8, 'Delivery Consent', 7, 'IN'), (9, 'Electronic Consent', 8, 'IN'),
  (10, 'Pre-Authorized Premium Payment Plan', 9, 'IN'), (11, 'Verification', 10, 'IN'), (12, 'Thank You', 11, 'IN'),
  (13, 'Membership', 12, 'IN'), (14, 'Citizenship', 13, 'IN'), (15, 'Anti-Money Laundering', 14, 'IN'), (16, 'Confirmation', 15, 'IN'),
  (17, 'Payment Method', 1, 'IN'), (18, 'Credit Card Payment Authorization', 9, 'IN');
INSERT INTO category_screen_sections VALUES
  (1, 10, 1, 1, 0, ''), (2, 10, 2, 2, 0, ''), (3, 10, 8, 1, 0, ''), (4, 10, 9, 1, 0, ''), (5, 10, 10, 1, 0, ''), (6, 10, 11, 1, 0, ''),
  (7, 10, 12, 1, 0, ''), (8, 10, 13, 1, 0, ''), (9, 10, 14, 1, 0, ''), (10, 10, 15, 1, 0, ''), (11, 10, 16, 1, 0, ''), (12, 10, 17, 3, 0, ''),
  (13, 10, 18, 2, 0, '');
INSERT INTO app_questions VALUES
  (1, 'FirstName', 'text', 'textbox', 0, 1, 1, 'First Name', 'NameInfoName', 'FirstName'),
  (2, 'MiddleName', 'text', 'textbox', 0, 1, 2, 'Middle Name', 'NameInfoName', 'MiddleName'),
  (3, 'LastName', 'text', 'textbox', 0, 1, 3, 'Last Name', 'NameInfoName', 'LastName'),
  (4, 'BirthDate', 'date', 'calendar', 0, 1, 4, 'Birth Date', 'NameInfoName', 'BirthDate'),
  (5, 'Address', 'text', 'textbox', 0, 2, 1, 'Street Address', 'AddressInfoAddress', 'Line1'),
  (6, 'City', 'text', 'textbox', 0, 2, 2, 'City', 'AddressInfoAddress', 'City'),
  (7, 'State', 'text', 'state', 0, 2, 3, 'State', 'AddressInfoAddress', 'State'),
  (8, 'ZipCode', 'text', 'textbox', 0, 2, 4, 'Zip Code', 'AddressInfoAddress', 'ZipCode'),
  (68, 'AccountNumber', 'text', 'textbox', 1, 10, 1, 'Account Number', 'PaymentInfoPayment', 'AccountNumber'),
  (69, 'BankRouting', 'text', 'textbox', 1, 10, 2, 'Routing Number', 'PaymentInfoPayment', 'ABANumber'),
  (70, 'BankName', 'text', 'textbox', 0, 10, 3, 'Bank Name', 'PaymentInfoPayment', 'BankName'),
  (71, 'DeliveryConsent', 'text', 'checkbox', 0, 8, 1, 'I agree to receive my policy documents electronically.', '', ''),
  (72, 'ElectronicConsent', 'text', 'checkbox', 0, 9, 1, 'I consent to the use of electronic documents and signatures.', '', ''),
  (73, 'ApplicantSignature', 'text', 'textbox', 0, 9, 2, 'Applicant signature (type full name)', 'PolicyControl', 'ApplicantSignature'),
  (74, 'VerificationNote', 'text', 'label', 0, 11, 1, 'The applicant will be called to verify this application.', '', ''),
  (75, 'SubmissionStatus', 'text', 'label', 0, 12, 1, 'Thank You', '', ''),
  (76, 'MembershipEnroll', 'text', 'checkbox', 0, 13, 1, 'Enroll the applicant in the LANDEZO membership.', '', ''),
  (77, 'Citizenship', 'text', 'textbox', 0, 14, 1, 'Citizenship', 'NameInfoName', 'Citizenship'),
  (78, 'Occupation', 'text', 'textbox', 0, 15, 1, 'Occupation', 'NameInfoName', 'Occupation'),
  (79, 'ConfirmationNote', 'text', 'label', 0, 16, 1, 'Please review the coverage and premium above.', '', ''),
  (80, 'PaymentForm', 'text', 'select', 0, 17, 1, 'How will the premium be paid?', 'PaymentInfoPayment', 'PaymentForm'),
  (81, 'CCType', 'text', 'select', 0, 18, 1, 'Card Type', 'PaymentInfoPayment', 'CCType'),
  (82, 'CCExpiryDate', 'text', 'textbox', 0, 18, 2, 'Expiration Date (MM/YY)', 'PaymentInfoPayment', 'CCExpiryDate');
INSERT INTO app_question_values (id, question_id, question_value, question_text, fieldval_order) VALUES
  (1, 71, 'Y', 'I agree', 1), (2, 72, 'Y', 'I agree', 1), (3, 76, 'Y', 'Yes', 1), (4, 80, 'PAC', 'Bank draft', 1), (5, 80, 'CRD', 'Credit card', 2),
  (6, 81, 'VISA', 'Visa', 1), (7, 81, 'MC', 'MasterCard', 2);
INSERT INTO category_questions VALUES
  (1, 10, 1, 1, 0, '', 0, '', 1), (2, 10, 2, 2, 0, '', 0, '', 0), (3, 10, 3, 3, 0, '', 0, '', 1), (4, 10, 4, 4, 0, '', 0, '', 1),
  (5, 10, 5, 5, 0, '', 0, '', 1), (6, 10, 6, 6, 0, '', 0, '', 1), (7, 10, 7, 7, 0, '', 0, '', 1), (8, 10, 8, 8, 0, '', 0, '', 1),
  (9, 10, 68, 1, 0, '', 0, '', 1), (10, 10, 69, 2, 0, '', 0, '', 1), (11, 10, 70, 3, 0, '', 0, '', 0), (12, 10, 71, 1, 0, '', 0, '', 1),
  (13, 10, 72, 1, 0, '', 0, '', 1), (14, 10, 73, 2, 0, '', 0, '', 1), (15, 10, 74, 1, 0, '', 0, '', 0), (16, 10, 75, 1, 0, '', 0, '', 0),
  (17, 10, 76, 1, 0, '', 0, '', 0), (18, 10, 77, 1, 0, '', 0, '', 0), (19, 10, 78, 1, 0, '', 0, '', 0), (20, 10, 79, 1, 0, '', 0, '', 0),
  (21, 10, 80, 1, 0, '', 0, '', 1), (22, 10, 81, 1, 0, '', 0, '', 1), (23, 10, 82, 2, 0, '', 0, '', 1);

-- product questions (product_id = products.id 101, state '@@'): health, replacement, disclosure, authorization, outline of coverage
CREATE TABLE health_questions (id integer, question_text varchar, control_type varchar, section_id integer, font_size varchar,
  is_italic integer, is_bold integer, is_indent integer, duplicate_spouse integer, duplicate_deps integer, valid_answer varchar,
  err_message varchar, PDF_mapping varchar, is_replacement integer, valid_condition varchar);
CREATE TABLE health_question_values (id integer, health_question_id integer, health_question_value varchar, health_question_text varchar,
  fieldval_order integer);
CREATE TABLE product_state_health_questions (id integer, product_id integer, state_id varchar, health_question_id integer,
  question_order integer, hq_display_condition varchar, hq_required_condition varchar, hq_required integer, mapping_object varchar,
  mapping_field varchar, PDF_Mapping varchar, hq_function varchar);
CREATE TABLE replacement_questions (id integer, question_text varchar, control_type varchar, section_id integer, is_indent integer,
  benefit_code varchar);
CREATE TABLE replacement_question_values (id integer, replacement_question_id integer, replacement_question_value varchar,
  replacement_question_text varchar, fieldval_order integer);
CREATE TABLE product_state_replacement_questions (id integer, product_id integer, state_id varchar, replacement_question_id integer,
  question_order integer, replacement_question_is_condition_display integer, replacement_question_display_condition varchar,
  replacement_question_is_condition_required integer, replacement_question_required_condition varchar,
  replacement_question_required integer, mapping_object varchar, mapping_field varchar);
CREATE TABLE disclosure_questions (id integer, question_text varchar, control_type varchar, section_id integer, is_indent integer);
CREATE TABLE disclosure_question_values (id integer, disclosure_question_id integer, disclosure_question_value varchar,
  disclosure_question_text varchar, fieldval_order integer);
CREATE TABLE product_state_disclosure_questions (id integer, product_id integer, state_id varchar, disclosure_question_id integer,
  question_order integer, disc_question_is_condition_display integer, disc_question_display_condition varchar,
  disc_question_is_condition_required integer, disc_question_required_condition varchar, disc_question_required integer,
  mapping_object varchar, mapping_field varchar);
CREATE TABLE authorization_questions (id integer, question_text varchar, control_type varchar, section_id integer, is_bold integer);
CREATE TABLE authorization_question_values (id integer, authorization_question_id integer, authorization_question_value varchar,
  authorization_question_text varchar, fieldval_order integer);
CREATE TABLE product_state_authorization_questions (id integer, product_id integer, state_id varchar, authorization_question_id integer,
  question_order integer, auth_question_display_condition varchar, auth_question_required_condition varchar,
  auth_question_required integer, mapping_object varchar, mapping_field varchar);
CREATE TABLE outline_questions (id integer, question_text varchar, control_type varchar, section_id integer, benefit_code varchar,
  mapping_object varchar, mapping_field varchar);
CREATE TABLE outline_question_values (id integer, outline_question_id integer, outline_question_value varchar,
  outline_question_text varchar, fieldval_order integer);
CREATE TABLE product_state_outline_questions (id integer, product_id integer, state_id varchar, outline_question_id integer,
  question_order integer, display_condition varchar, required_condition varchar, required integer);
INSERT INTO health_questions VALUES
  (1, 'Have you ever been diagnosed with, treated for or advised to seek treatment for cancer?', 'select', 3, '', 0, 0, 0, 0, 0,
   'N', 'The applicant is not eligible for this coverage.', '', 0, ''),
  (2, 'Will this policy replace any existing cancer insurance?', 'select', 3, '', 0, 0, 0, 0, 0, '', '', '', 1, '');
INSERT INTO health_question_values VALUES (1, 1, 'Y', 'Yes', 1), (2, 1, 'N', 'No', 2), (3, 2, 'Y', 'Yes', 1), (4, 2, 'N', 'No', 2);
INSERT INTO product_state_health_questions VALUES
  (1, 101, '@@', 1, 1, '', '', 1, '', '', '', NULL), (2, 101, '@@', 2, 2, '', '', 1, '', '', '', NULL);
INSERT INTO replacement_questions VALUES
  (1, 'Name of the company whose policy is being replaced', 'textbox', 4, 0, ''), (2, 'Reason for the replacement', 'textbox', 4, 0, '');
INSERT INTO product_state_replacement_questions VALUES
  (1, 101, '@@', 1, 1, 0, '', 0, '', 1, 'PoliciesPolicyReplacementForm', 'ReplacementCompany'),
  (2, 101, '@@', 2, 2, 0, '', 0, '', 0, 'PoliciesPolicyReplacementForm', 'Reason');
INSERT INTO disclosure_questions VALUES (1, 'How should the policy be delivered?', 'select', 5, 0);
INSERT INTO disclosure_question_values VALUES (1, 1, 'Mail', 'Mail', 1), (2, 1, 'Electronic', 'Electronic', 2);
INSERT INTO product_state_disclosure_questions VALUES (1, 101, '@@', 1, 1, 0, '', 0, '', 1, 'PoliciesPolicyDisclosure', 'DeliveryMethod');
INSERT INTO authorization_questions VALUES
  (1, 'I authorize the release of the medical information needed to evaluate this application.', 'checkbox', 7, 0),
  (2, 'Date signed', 'calendar', 7, 0);
INSERT INTO authorization_question_values VALUES (1, 1, 'Y', 'I agree', 1);
INSERT INTO product_state_authorization_questions VALUES
  (1, 101, '@@', 1, 1, '', '', 1, 'PoliciesPolicyAuthorization', 'NoticeRights'),
  (2, 101, '@@', 2, 2, '', '', 1, 'PoliciesPolicyAuthorization', 'SignedDate');
INSERT INTO outline_questions VALUES
  (1, 'Cancer Plan annual premium:', 'label', 6, 'in/CAN1/premium', '', ''),
  (2, 'Cancer Plan benefit amount:', 'label', 6, 'in/CAN1/amount', '', ''),
  (3, 'I have received the Outline of Coverage.', 'checkbox', 6, '', 'PoliciesPolicyAuthorization', 'OutlineOfCoverage');
INSERT INTO product_state_outline_questions VALUES
  (1, 101, '@@', 1, 1, '', '', 0), (2, 101, '@@', 2, 2, '', '', 0), (3, 101, '@@', 3, 3, '', '', 1);

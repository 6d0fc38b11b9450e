/*
 * Moves an applicant's answers between screen questions and a policy object graph, and saves,
 * submits and resets that policy. On the way in, a JSON response is copied onto matching
 * questions. The questions are then grouped by mapping object, section and name type, each group
 * is merged into a JObject of field/value pairs, and that JObject is populated onto the matching
 * part of the policy: name, address, payment, per-product forms, control or the root. On the way
 * back, the Populate methods serialize that part to JSON and read one field into each question's
 * response. Save methods write the quote before the policy and skip records whose stored status is
 * "Submitted"; submission posts the stored data to a web service and records the returned policy
 * numbers. Paired overloads serve a local SQLite context keyed by the app login key and a query
 * context keyed by a session key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TelraNo;
using MobileAgentPortal.Enums;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    /// <summary>
    /// Holds no per-instance state. Apart from PopulatePolicyXML, every member is static and
    /// changes only the objects passed in, plus the app-wide login key, database context flag and
    /// main page it reads.
    /// </summary>
    public class PolicyXMLHelper
    {
        /// <summary>
        /// Runs both steps in this order because grouping in CreateAndAddToPolicyXML reads
        /// xml_question_value, which the first step fills from the response.
        /// </summary>
        public void PopulatePolicyXML(string pInfoResponse, List<IQuestions> applQuest, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            PopulateQuestionsWithResponse(pInfoResponse, applQuest, screen);
            CreateAndAddToPolicyXML(applQuest, screen, policyXML);
        }

        /// <summary>
        /// Splits each top-level key of the response object on '$' into a question name and an ID;
        /// for example "FirstName$12" gives name "FirstName" and ID "12". A key without '$' gives
        /// an ID of "", so it only matches questions whose ID prints as an empty string. Questions
        /// not named in the response keep their previous value. JObject.Parse throws if the text is
        /// not a JSON object.
        /// </summary>
        public static void PopulateQuestionsWithResponse(string pInfoResponse, List<IQuestions> applQuest, Screen_Navigation screen)
        {
            foreach (var item in JObject.Parse(pInfoResponse))
            {
                var keyParts = item.Key.ToString().Split('$');
                var qname = keyParts[0];
                var id = keyParts.Length > 1 ? keyParts[1] : "";

                // Every question with the same name and ID gets the same value. ToList takes a
                // snapshot of the matches before the values are assigned.
                foreach (var q in applQuest.Where(w => w.xml_question_ID.ToString() == id && w.xml_question_name == qname).ToList())
                {
                    // For a nested object or array, ToString yields its JSON text, so the question
                    // stores that text rather than a single value.
                    q.xml_question_value = StringExtensions.StripIncompatableQuotes(item.Value.ToString());
                }
            }
        }

        /// <summary>
        /// Builds one JObject per distinct combination of mapping object, section id and name type,
        /// then hands it to the dispatcher. For example, two questions with mapping object
        /// "NameInfoName", section 3, name type "B1" and fields FirstName and LastName become
        /// {"FirstName":…,"LastName":…} and are sent once with section "3". The screen is only
        /// passed through for the per-product targets.
        /// </summary>
        public static void CreateAndAddToPolicyXML(List<IQuestions> applQuest, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            var groups = applQuest.GroupBy(w => new { w.xml_mapping_object, w.xml_section_id, w.xml_mapping_name_type });
            foreach (var group in groups)
            {
                // Every question in the group shares the grouping keys, so taking them from the
                // first question is enough.
                int sectionId = group.First().xml_section_id;
                JObject temp = new JObject();

                foreach (var q in group)
                {
                    // A null answer becomes "", so the field is still written and clears that
                    // property on the target instead of leaving its old value.
                    string value = q.xml_question_value == null ? "" : q.xml_question_value;
                    string field = q.xml_mapping_field;
                    // Skips questions with no mapping field. When two questions in a group map to
                    // the same field, only the first one's value is kept, which also stops
                    // JObject.Add from throwing on a duplicate key.
                    if (field != null && temp[field] == null)
                    {
                        temp.Add(field, value);
                    }
                }

                string mappingObject = group.First().xml_mapping_object;
                string mappingNameType = group.First().xml_mapping_name_type;
                // The section id is passed as a string because name entries compare SectionId as a
                // string.
                AddToPolicyXMLByMappedObject(temp, mappingObject, mappingNameType, screen, sectionId.ToString(), policyXML);
            }
        }

        /// <summary>
        /// Dispatches a group by its mapping object name. Only the name and address targets receive
        /// the name type and section, and only the per-product targets use the screen's product
        /// code. An unknown name, or a null one, falls to default and the group's values are
        /// dropped.
        /// </summary>
        private static void AddToPolicyXMLByMappedObject(JObject temp, string xml_mapping_object, string xml_mapping_name_type, Screen_Navigation screen, string sectionId, PortalOutputPolicy policyXML)
        {
            switch (xml_mapping_object)
            {
                case "NameInfoName":
                    AddToPolicyXMLByMappedObject_NameInfoName(temp, xml_mapping_name_type, sectionId, policyXML);
                    break;
                case "PaymentInfoPayment":
                    AddToPolicyXMLByMappedObject_PaymentInfoPayment(temp, xml_mapping_name_type, policyXML);
                    break;
                case "PoliciesPolicyReplacementForm":
                    AddToPolicyXMLByMappedObject_ReplacementForm(temp, xml_mapping_name_type, screen, policyXML);
                    break;
                case "PoliciesPolicyAuthorization":
                    AddToPolicyXMLByMappedObject_Authorization(temp, screen, policyXML);
                    break;
                case "PolicyControl":
                    AddToPolicyXMLByMappedObject_PolicyControl(temp, screen, policyXML);
                    break;
                case "PoliciesPolicyDisclosure":
                    AddToPolicyXMLByMappedObject_Disclosure(temp, screen, policyXML);
                    break;
                case "PortalOutput":
                    AddToPolicyXMLByMappedObject_PortalOutput(temp, screen, policyXML);
                    break;
                case "AddressInfoAddress":
                    AddToPolicyXMLByMappedObject_AddressInfoAddress(temp, xml_mapping_name_type, sectionId, policyXML);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finds or creates one name entry and merges the group's fields into it. NameType and
        /// SectionId are added to the JSON so they are written onto the entry as well; JObject.Add
        /// throws if the group already maps a field with either of those names. NameInfo must be
        /// non-null, but it may be an empty array. An existing entry is updated in place, and a new
        /// entry is appended to the array.
        /// </summary>
        private static void AddToPolicyXMLByMappedObject_NameInfoName(JObject temp, string xml_mapping_name_type, string sectionId, PortalOutputPolicy policyXML)
        {
            bool isNew = false;
            temp.Add("NameType", xml_mapping_name_type);
            temp.Add("SectionId", sectionId);
            // Serialized before the target is chosen. PopulateObject writes only the properties
            // present in this JSON, so an existing entry keeps every other property it already
            // had.
            string json = JsonConvert.SerializeObject(temp);

            PortalOutputPolicyNameInfoName nameInfo;
            // A name type of "B" followed by one digit (for example "B2") is matched by both type
            // and section, so the same type in different sections gets separate entries. "B10",
            // "b1" or "IN" fall to the else branch and share one entry per type across all
            // sections.
            if (Regex.IsMatch(xml_mapping_name_type, @"^B\d$"))
            {
                var matches = policyXML.NameInfo.Where(o => o.NameType == xml_mapping_name_type && o.SectionId == sectionId);
                if (matches.Count() == 0)
                {
                    nameInfo = new PortalOutputPolicyNameInfoName();
                    isNew = true;
                }
                else
                {
                    // If several entries match, only the first one is updated.
                    nameInfo = matches.First();
                }
            }
            else
            {
                // For ordinary name types the section is ignored when matching, even though
                // SectionId is still written onto the entry.
                var matches = policyXML.NameInfo.Where(o => o.NameType == xml_mapping_name_type);
                if (matches.Count() == 0)
                {
                    nameInfo = new PortalOutputPolicyNameInfoName();
                    isNew = true;
                }
                else
                {
                    nameInfo = matches.First();
                }
            }

            // Copies the JSON properties onto the matching members of the entry by name. For an
            // existing entry this mutates the object held in the array, so no reassignment is
            // needed.
            JsonConvert.PopulateObject(json, nameInfo);

            if (isNew)
            {
                // Arrays cannot grow, so a new entry is added by copying to a list, appending and
                // assigning a fresh array.
                var nameInfoList = policyXML.NameInfo.ToList();
                nameInfoList.Add(nameInfo);
                policyXML.NameInfo = nameInfoList.ToArray();
            }
        }

        /// <summary>
        /// Works like the name version but matches addresses by name type alone: the section id is
        /// received but neither written nor compared. Unlike NameInfo, a null AddressInfo array is
        /// allowed and is created on the first address.
        /// </summary>
        public static void AddToPolicyXMLByMappedObject_AddressInfoAddress(JObject temp, string xml_mapping_name_type, string sectionId, PortalOutputPolicy policyXML)
        {
            bool isNew = false;
            temp.Add("NameType", xml_mapping_name_type);
            string json = JsonConvert.SerializeObject(temp);

            PortalOutputAddressInfoAddress addressInfo;
            if (policyXML.AddressInfo == null)
            {
                addressInfo = new PortalOutputAddressInfoAddress();
                isNew = true;
            }
            else if (policyXML.AddressInfo.Where(o => o.NameType == xml_mapping_name_type).Count() == 0)
            {
                addressInfo = new PortalOutputAddressInfoAddress();
                isNew = true;
            }
            else
            {
                addressInfo = policyXML.AddressInfo.Where(o => o.NameType == xml_mapping_name_type).First();
            }

            JsonConvert.PopulateObject(json, addressInfo);

            if (isNew)
            {
                // Starts empty so that a null AddressInfo still produces a one-element array.
                var addressList = new List<PortalOutputAddressInfoAddress>();
                if (policyXML.AddressInfo != null)
                {
                    addressList = policyXML.AddressInfo.ToList();
                }
                addressList.Add(addressInfo);
                policyXML.AddressInfo = addressList.ToArray();
            }
        }

        /// <summary>
        /// Keeps a single payment object, created on first use and merged on later calls, so fields
        /// from several groups accumulate. The name type argument is not read.
        /// </summary>
        private static void AddToPolicyXMLByMappedObject_PaymentInfoPayment(JObject temp, string xml_mapping_name_type, PortalOutputPolicy policyXML)
        {
            string json = JsonConvert.SerializeObject(temp);
            var paymentInfo = policyXML.PaymentInfo == null ? new PortalOutputPaymentInfoPayment() : policyXML.PaymentInfo;
            JsonConvert.PopulateObject(json, paymentInfo);
            policyXML.PaymentInfo = paymentInfo;
        }

        /// <summary>
        /// Replaces the product's replacement form with a new one built only from this group's
        /// fields, so earlier fields not in the group are lost, except ShowReplacementFormSpouse.
        /// The policy for screen.prod_code and its existing form are both dereferenced, so they
        /// must exist; PopulateReplacementForm creates an empty form when it reads the questions.
        /// </summary>
        private static void AddToPolicyXMLByMappedObject_ReplacementForm(JObject temp, string xml_mapping_name_type, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            string json = JsonConvert.SerializeObject(temp);
            var replacementForm = new PortalOutputPolicyReplacementForm();
            JsonConvert.PopulateObject(json, replacementForm);
            var selectedPolicy = GetPolicyByProduct(screen.prod_code, policyXML);
            // Copied after population, so the stored flag wins even when the answers include that
            // field.
            replacementForm.ShowReplacementFormSpouse = selectedPolicy.PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse;
            selectedPolicy.PortalOutputPolicyReplacementForm = replacementForm;
        }

        /// <summary>
        /// Merges into the product's existing authorization, or a new one, and stores it back. The
        /// policy for screen.prod_code must exist because it is dereferenced.
        /// </summary>
        private static void AddToPolicyXMLByMappedObject_Authorization(JObject temp, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            var authorization = new PortalOutputPolicyAuthorization();
            var selectedPolicy = GetPolicyByProduct(screen.prod_code, policyXML);
            if (selectedPolicy.PortalOutputPolicyAuthorization != null)
            {
                authorization = selectedPolicy.PortalOutputPolicyAuthorization;
            }
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(temp), authorization);
            selectedPolicy.PortalOutputPolicyAuthorization = authorization;
        }

        /// <summary>
        /// Merges in place into the existing PolicyControl. No object is created here, so
        /// PolicyControl must already be set.
        /// </summary>
        private static void AddToPolicyXMLByMappedObject_PolicyControl(JObject temp, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            var policyControl = policyXML.PolicyControl;
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(temp), policyControl);
        }

        /// <summary>
        /// Populates the root policy object, so field names map to top-level policy properties.
        /// </summary>
        private static void AddToPolicyXMLByMappedObject_PortalOutput(JObject temp, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(temp), policyXML);
        }

        /// <summary>
        /// Same merge pattern as authorization, applied to the product's disclosure.
        /// </summary>
        private static void AddToPolicyXMLByMappedObject_Disclosure(JObject temp, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            var disclosure = new PortalOutputPolicyDisclosure();
            var selectedPolicy = GetPolicyByProduct(screen.prod_code, policyXML);
            if (selectedPolicy.PortalOutputPolicyDisclosure != null)
            {
                disclosure = selectedPolicy.PortalOutputPolicyDisclosure;
            }
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(temp), disclosure);
            selectedPolicy.PortalOutputPolicyDisclosure = disclosure;
        }

        /// <summary>
        /// Makes sure Policies holds one entry per product code. When Policies already exists, the
        /// portalPolicies argument is replaced by a copy of it, and the caller's list is not
        /// changed. When Policies is null, the caller's list itself is appended to and becomes the
        /// source of the new array.
        /// </summary>
        public static void AddPolicyByProduct(string productCode, string catName, string catId, PortalOutputPolicy policyXML, List<PortalOutputPoliciesPolicy> portalPolicies, string company_code)
        {
            if (policyXML.Policies != null)
            {
                portalPolicies = policyXML.Policies.ToList();
            }

            // A product that is already present keeps its original description, category and
            // company code. Either way, Policies is reassigned to a fresh array.
            if (portalPolicies.FindIndex(p => p.ProductCode == productCode) == -1)
            {
                var policy = new PortalOutputPoliciesPolicy();
                policy.ProductCode = productCode;
                policy.ProductDesc = catName;
                policy.CategoryID = catId;
                policy.CompanyCode = company_code;
                portalPolicies.Add(policy);
                policyXML.Policies = portalPolicies.ToArray();
                return;
            }

            policyXML.Policies = portalPolicies.ToArray();
        }

        /// <summary>
        /// Returns the first policy with this product code, or null when Policies is null or empty
        /// or nothing matches. Null is also returned when any exception occurs, for example a null
        /// policyXML or a null element in the array, so callers see only null and no error.
        /// </summary>
        public static PortalOutputPoliciesPolicy GetPolicyByProduct(string productCode, PortalOutputPolicy policyXML)
        {
            PortalOutputPoliciesPolicy policy = null;
            try
            {
                if (policyXML.Policies == null)
                {
                    return null;
                }
                if (policyXML.Policies.Length == 0)
                {
                    return null;
                }
                policy = policyXML.Policies.ToList().Where(p => p.ProductCode == productCode).ToList().FirstOrDefault();
            }
            catch (Exception)
            {
                policy = null;
            }
            return policy;
        }

        /// <summary>
        /// Returns a new list of the insured benefits. Throws if the product is missing or its
        /// benefit array is null, because both are dereferenced.
        /// </summary>
        public static List<PortalOutputPolicyBenefitInfoBenefit> GetInsuredBenefitsByProduct(string productCode, PortalOutputPolicy policyXML)
        {
            return GetPolicyByProduct(productCode, policyXML).BenefitInfoForInsured.ToList();
        }

        /// <summary>
        /// Same as the insured version but reads the spouse benefit array, with the same
        /// preconditions.
        /// </summary>
        public static List<PortalOutputPolicyBenefitInfoBenefit> GetSpouseBenefitsByProduct(string productCode, PortalOutputPolicy policyXML)
        {
            return GetPolicyByProduct(productCode, policyXML).BenefitInfoForSpouse.ToList();
        }

        /// <summary>
        /// A missing record and a null status both read as "Incomplete". Callers compare only
        /// against "Submitted" to decide whether a record may still be written.
        /// </summary>
        public static string GetSavedPolicyStatus(long savePolicyId, DRABEVODatabase dbSavedData)
        {
            savedPolicies sp = dbSavedData.GetSavedPolicy(savePolicyId);
            if (sp != null)
            {
                if (sp.Status != null)
                {
                    return sp.Status;
                }
                return "Incomplete";
            }
            return "Incomplete";
        }

        /// <summary>
        /// Saves the policy.
        /// </summary>
        /// <returns>The policy.</returns>
        /// <param name="data">Data.</param>
        /// <param name="productsPage_QuoteId">Products page quote identifier.</param>
        /// <param name="savedPolicyId">Saved policy identifier.</param>
        /// <param name="dbSavedData">Db saved data.</param>
        /// <param name="policyXML">Policy XM.</param>
        /// <param name="agentInfo">Agent info.</param>
        public static long SavePolicy(string data, long productsPage_QuoteId, long savedPolicyId, DRABEVODatabase dbSavedData, PortalOutputPolicy policyXML, AuthResponse agentInfo, List<products> selectedProducts, ILoginStoreService loginService)
        {
            // The quote is saved first because the policy record is then looked up by the quote id
            // returned here.
            long savedQuoteId = SaveQuote(data, productsPage_QuoteId, savedPolicyId, dbSavedData, selectedProducts, loginService);

            // The policy id is re-derived from the quote rather than taken from savedPolicyId.
            var savedPolicyId_Checked = dbSavedData.GetSavePolicyId(savedQuoteId);
            // A submitted policy is never rewritten. In that case the caller's savedPolicyId is
            // returned unchanged.
            if (GetSavedPolicyStatus(savedPolicyId_Checked, dbSavedData) != "Submitted")
            {
                // setup savedPolicies data
                var sp = new savedPolicies ();
                sp.id = savedPolicyId_Checked;

                // When agent info is present, it overwrites the agent name and servicing agent;
                // when it is null, the existing values stay.
                policyXML.PolicyControl.AgentName = agentInfo != null ? agentInfo.DisplayName : policyXML.PolicyControl.AgentName;
                policyXML.PolicyControl.ServicingAgent = agentInfo != null ? agentInfo.AgentCode : policyXML.PolicyControl.ServicingAgent;
                // The whole policy graph is stored as JSON in the record's data.
                sp.data = JsonConvert.SerializeObject(policyXML);
                sp.quote_id = savedQuoteId;

                return dbSavedData.SavePolicies(sp, DRABEVOApp.LoginKey);
            }

            return savedPolicyId;
        }



        /// <summary>
        /// Session-key overload. ServicingAgent is upper-cased and set before the status check, so
        /// the in-memory policy changes even when a submitted record is not rewritten, and a null
        /// agentCode throws. When Iscompleted is true, both status fields are set to "Submitted".
        /// When the record is already submitted, the looked-up policy id is returned.
        /// </summary>
        public static long SavePolicy(string data, long productsPage_QuoteId, string agentCode, string OutPolicyXML,string sessionKey, DRABEVODatabase dbSavedData, PortalOutputPolicy policyXML, List<products> selectedProducts, bool Iscompleted = false, string Status = "Incomplete")
        {
            long savedQuoteId = SaveQuote(data, productsPage_QuoteId, agentCode,sessionKey, dbSavedData, selectedProducts);
            var savedPolicyId_Checked = dbSavedData.GetSavePolicyId(savedQuoteId);
            var sp = new savedPolicies();
            policyXML.PolicyControl.ServicingAgent = agentCode.ToUpper();
            if (GetSavedPolicyStatus(savedPolicyId_Checked, dbSavedData) != "Submitted")
            {
                // setup savedPolicies data
                
                sp.id = savedPolicyId_Checked;
                
                sp.data = JsonConvert.SerializeObject(policyXML);
                sp.quote_id = savedQuoteId;
                sp.agentcode = agentCode;
                if (Iscompleted)
                {
                    sp.Status = "Submitted";
                    sp.PolicyStatus = "Submitted";
                }

                OutPolicyXML = JsonConvert.SerializeObject(policyXML);

                // The Status argument goes to the query save as it is, separate from the sp.Status
                // value set above.
                return dbSavedData.SavePolicies_Query(sp, sessionKey, Iscompleted, Status);
            }
            return savedPolicyId_Checked;
        }

        /// <summary>
        /// Saves the quote.
        /// </summary>
        /// <returns>The quote.</returns>
        /// <param name="data">Data.</param>
        /// <param name="qId">Q identifier.</param>
        /// <param name="savedPolicyId">Saved policy identifier.</param>
        /// <param name="dbSavedData">Db saved data.</param>
        /// <param name="selectedProducts">Selected products.</param>
        public static long SaveQuote(string data, long qId, long savedPolicyId, DRABEVODatabase dbSavedData, List<products> selectedProducts, ILoginStoreService loginService) {
            // Writes the quote only while the policy behind savedPolicyId is not submitted, and
            // returns the id from the database call. Otherwise qId comes back unchanged.
            if (GetSavedPolicyStatus(savedPolicyId, dbSavedData) != "Submitted")
            {
                var sq = new SavedQuotes ();
                sq.data = data;
                sq.Id = qId;

                return dbSavedData.SaveQuote(sq, selectedProducts, DRABEVOApp.LoginKey);
            }

            return qId;
        }

        /// <summary>
        /// Query-context overload that saves unconditionally: unlike the login-key version, it does
        /// not check the submitted status, so callers such as SavePolicy do that check.
        /// </summary>
        public static long SaveQuote(string data, long qId, string agentcode, string SessionKey, DRABEVODatabase dbSavedData, List<products> selectedProducts)
        {
            var sq = new SavedQuotes();
            sq.data = data;
            sq.Id = qId;

            return dbSavedData.SaveQuote_Query(sq, selectedProducts, agentcode, SessionKey);

        }

        /// <summary>
        /// Updates the saved policy.
        /// </summary>
        /// <param name="savePolicyId">Save policy identifier.</param>
        /// <param name="dbSavedData">Db saved data.</param>
        /// <param name="currentScreen">Current screen.</param>
        /// <param name="screensNavigation">Screens navigation.</param>
        /// <param name="policyXML">Policy XM.</param>
        /// <param name="selectedProducts">Selected products.</param>
        /// <param name="agentInfo">Agent info.</param>
        public static async Task<long> SavedPolicyUpdate(long savePolicyId, DRABEVODatabase dbSavedData, Screen_Navigation currentScreen, List<Screen_Navigation> screensNavigation, PortalOutputPolicy policyXML, List<products> selectedProducts, AuthResponse agentInfo, object showLastPage, IRestService restService, ILoginStoreService loginService)
        {
            try
            {
                // Starts as the policy id, so that value is returned when nothing is written;
                // after a save it holds the SavePolicies result.
                long savedQuoteId = savePolicyId;
                if (GetSavedPolicyStatus(savePolicyId, dbSavedData) != "Submitted")
                {
                    savedPolicies sp = dbSavedData.GetSavedPolicy(savePolicyId);
                    if (sp != null)
                    {
                        // The quote's summary fields are refreshed from the policy before the
                        // policy record itself is saved.
                        UpdateSavedQuote(sp, dbSavedData, policyXML, selectedProducts, loginService);
                        // On the second-to-last screen the record is marked "Complete" before
                        // saving, and is submitted only after the save, so submission reads the
                        // just-saved data back from the database.
                        if (Screen_Navigation_Helper.IsSecondToLastScreen(currentScreen, screensNavigation))
                        {
                            sp.Status = "Complete";
                        }
                        sp.data = JsonConvert.SerializeObject(policyXML);
                        savedQuoteId = dbSavedData.SavePolicies(sp, DRABEVOApp.LoginKey);
                    }
                    try
                    {
                        if (Screen_Navigation_Helper.IsSecondToLastScreen(currentScreen, screensNavigation))
                        {
                            // Submission uses savePolicyId and re-reads the record. If it fails,
                            // the exception reaches the caller, but the save above has already
                            // been stored.
                            await SubmitPolicy(savePolicyId ,dbSavedData, agentInfo, showLastPage, restService, loginService);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                return savedQuoteId;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Updates the saved policy.
        /// </summary>
        /// <param name="savePolicyId">Save policy identifier.</param>
        /// <param name="CScreen">Current screen.</param>
        /// <param name="dbSavedData">Db saved data.</param>
        /// <param name="screensNavigation">Screens navigation.</param>
        /// <param name="policyXML">Policy XM.</param>
        /// <param name="selectedProducts">Selected products.</param>
        /// <param name="agentInfo">Agent info.</param>
        public static async Task<long> SavedPolicyUpdate(long savePolicyId, Screen_Navigation CScreen, string SessionPolicyXml, string SessionAgentCode,
            string SessionKey, int SessionAgentID, DRABEVODatabase dbSavedData, List<Screen_Navigation> screensNavigation,
            PortalOutputPolicy policyXML, List<products> selectedProducts, object showLastPage, IRestService restService,
            ILoginStoreService loginService, AuthResponse agentInfo)
        {
            try
            {
                // Same flow as the login-key overload, except that the last-screen test uses
                // IsBeforeToLastScreen and the saves go through the session key.
                long savedQuoteId = savePolicyId;
                if (GetSavedPolicyStatus(savePolicyId, dbSavedData) != "Submitted")
                {
                    savedPolicies sp = dbSavedData.GetSavedPolicy(savePolicyId);
                    if (sp != null)
                    {
                        UpdateSavedQuote(sp, dbSavedData, policyXML, selectedProducts, loginService, SessionKey);
                        if (Screen_Navigation_Helper.IsBeforeToLastScreen(CScreen, screensNavigation))
                        {
                            sp.Status = "Complete";
                        }
                        // SessionPolicyXml is a by-value string parameter, so this assignment is
                        // visible only inside the method.
                        sp.data = JsonConvert.SerializeObject(policyXML);               
                        SessionPolicyXml = JsonConvert.SerializeObject(policyXML);
                        // Set after UpdateSavedQuote, which wrote the quote's agent code into sp,
                        // so the session agent code is what gets saved.
                        sp.agentcode = SessionAgentCode;
                        // Passes "Incomplete" as the query status argument even when sp.Status was
                        // just set to "Complete".
                        savedQuoteId = dbSavedData.SavePolicies_Query(sp, SessionKey, false, "Incomplete");
                    }
                    try
                    {
                        if (Screen_Navigation_Helper.IsBeforeToLastScreen(CScreen, screensNavigation))
                        {
                            // The session overload of SubmitPolicy derives its key from SessionKey
                            // and sends SessionAgentID as the agent id.
                            await SubmitPolicy(savePolicyId, SessionKey, SessionAgentCode, SessionAgentID, dbSavedData, showLastPage, restService, agentInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                return savedQuoteId;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves the policy as complete without checking for a submitted status, and passes
        /// "Complete" to the query save. The saved policy must exist because sp is dereferenced
        /// straight away.
        /// </summary>
        public static long SavedPolicyUpdateSub(long savePolicyId, string SessionPolicyXml, string SessionAgentCode,
            string SessionKey, DRABEVODatabase dbSavedData, 
            PortalOutputPolicy policyXML, List<products> selectedProducts, ILoginStoreService loginService)
        {
            string agentcode = "";
            savedPolicies sp = dbSavedData.GetSavedPolicy(savePolicyId);
            sp.IsComplete = true;
            UpdateSavedQuote(sp, dbSavedData, policyXML, selectedProducts, loginService, SessionKey);
            sp.data = JsonConvert.SerializeObject(policyXML);
            SessionPolicyXml = JsonConvert.SerializeObject(policyXML);
            // The local agentcode starts empty, so this branch runs and the session agent code is
            // stored.
            if (agentcode == "")
            {
                sp.agentcode = SessionAgentCode;
            }
            else
            {
                sp.agentcode = agentcode;
            }
                

            return dbSavedData.SavePolicies_Query(sp, SessionKey, false, "Complete");
        }


        /// <summary>
        /// Refreshes the quote's display fields from the policy and saves the quote. The
        /// applicant's name and age come from the single "IN" entry, the spouse's from the single
        /// "SP" entry, and the state from IssueState. When a type has zero or several entries, its
        /// fields keep their previous values. Nothing is written once the policy is submitted.
        /// NameInfo and PolicyControl must be non-null.
        /// </summary>
        public static void UpdateSavedQuote(savedPolicies sp, DRABEVODatabase dbSavedData, PortalOutputPolicy policyXML, List<products> selectedProducts, ILoginStoreService loginService, string SessionKey = "")
        {
            if (GetSavedPolicyStatus(sp.id, dbSavedData) != "Submitted")
            {
                SavedQuotes savedQuote;
                JObject data;

                // The SQLite path decrypts stored quote data with the login key. The query path
                // reads the data as plain JSON, using a key derived from the session key to fetch
                // it.
                if (Queries.isSqliteContext)
                {
                    savedQuote = dbSavedData.GetSavedQuote((int)sp.quote_id);
                    data = JObject.Parse(Crypto.Decrypt(savedQuote.data, DRABEVOApp.LoginKey));
                }
                else
                {
                    savedQuote = dbSavedData.GetSavedQuote_Query((int)sp.quote_id, dbSavedData.GetKey(SessionKey));
                    data = JObject.Parse(savedQuote.data);
                }


                var nameInfoIn = policyXML.NameInfo.ToList().Where(o => o.NameType == "IN").ToList();
                if (nameInfoIn.Count == 1)
                {
                    // For example, FirstName "X", LastName "Y" and AppAge 42 produce applname "X
                    // Y" and lblAge "42".
                    data["applname"] = nameInfoIn.First().FirstName + " " + nameInfoIn.First().LastName;
                    data["lblAge"] = nameInfoIn.First().AppAge.ToString();
                }

                var nameInfoSp = policyXML.NameInfo.ToList().Where(o => o.NameType == "SP").ToList();
                if (nameInfoSp.Count == 1)
                {
                    data["spname"] = nameInfoSp.First().FirstName + " " + nameInfoSp.First().LastName;
                    // An age of -1 is shown as an empty string rather than "-1".
                    data["splblAge"] = (nameInfoSp.First().AppAge == -1 ? "" : nameInfoSp.First().AppAge.ToString());
                }
                data["lblState"] = policyXML.PolicyControl.IssueState;

                // The edited JObject is serialized back to text before being handed to the save
                // call for the current context.
                savedQuote.data = JsonConvert.SerializeObject(data);
                if (Queries.isSqliteContext)
                {
                    dbSavedData.SaveQuote(savedQuote, selectedProducts, DRABEVOApp.LoginKey);
                }
                else
                {
                    dbSavedData.SaveQuote_Query(savedQuote, selectedProducts, savedQuote.agentcode, SessionKey);
                }
                // Copies the quote's agent code onto sp so that the caller's later save of sp
                // carries it.
                sp.agentcode = savedQuote.agentcode;
            }
        }

        /// <summary>
        /// Sets Spouse to "True" as soon as any product's Spouse is exactly "True" (case-sensitive)
        /// and returns, leaving the spouse signature fields as they are. Otherwise it clears both
        /// spouse signature fields and sets "False". When Policies is null, nothing changes.
        /// </summary>
        public static void SetPolicySpouse(PortalOutputPolicy policyXML)
        {
            // set spouse value
            var policyControl = policyXML.PolicyControl;
            if (policyXML.Policies != null)
            {
                foreach (var p in policyXML.Policies.ToList())
                {
                    if (p.Spouse == "True")
                    {
                        policyControl.Spouse = "True";
                        return;
                    }
                }
                policyControl.SpouseSignature = "";
                policyControl.SpouseSignatureScreenName = "";
                policyControl.Spouse = "False";
            }
        }

        public static void SetPolicyControlDependents(PortalOutputPolicy policyXML)
        {
            // set dependent value
            var policyControl = policyXML.PolicyControl;
            // Reset first, so the result is "False" even when Policies is null, unlike the spouse
            // flag.
            policyControl.Dependents = "False";
            if (policyXML.Policies != null)
            {
                foreach (var p in policyXML.Policies.ToList())
                {
                    // Only the exact text "True" counts. The first match sets the flag and stops
                    // the scan.
                    if (p.Dependents == "True")
                    {
                        policyControl.Dependents = "True";
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for any Spouse value other than the empty string, so "False" or a null
        /// value also yields true. Throws if the product is not found.
        /// </summary>
        public static bool DoesPolicyHaveSpouse(string productCode, PortalOutputPolicy policyXML)
        {
            var policy = GetPolicyByProduct(productCode, policyXML);

            if (policy.Spouse != "")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reverse of the write path: fills each question's xml_response from the policy part named
        /// by its mapping object. Questions with an unknown mapping object keep their current
        /// response.
        /// </summary>
        public static void PopulateResponse(List<IQuestions> questions, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            foreach (var q in questions)
            {
                switch (q.xml_mapping_object)
                {
                    case "NameInfoName":
                        PopulateNameInfo(q, policyXML);
                        break;
                    case "PaymentInfoPayment":
                        PopulatePaymentInfo(q, policyXML);
                        break;
                    case "PoliciesPolicyReplacementForm":
                        PopulateReplacementForm(q, screen, policyXML);
                        break;
                    case "PoliciesPolicyAuthorization":
                        PopulateAuthorization(q, screen, policyXML);
                        break;
                    case "PolicyControl":
                        PopulatePolicyControl(q, policyXML);
                        break;
                    case "PortalOutput":
                        PopulatePortalOutput(q, policyXML);
                        break;
                    case "PoliciesPolicyDisclosure":
                        PopulateDisclosure(q, screen, policyXML);
                        break;
                    case "AddressInfoAddress":
                        PopulateAddressInfo(q, policyXML);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same matching rule as the write side, so "B" types are also matched by section.
        /// A response is set only when exactly one entry matches; otherwise the question's response
        /// is left unchanged. NameInfo must be non-null.
        /// </summary>
        private static void PopulateNameInfo(IQuestions question, PortalOutputPolicy policyXML)
        {
            List<PortalOutputPolicyNameInfoName> policyNameInfo = policyXML.NameInfo.ToList();

            var filterNameInfo = policyNameInfo.Where(o => o.NameType == question.xml_mapping_name_type.ToString());

            if (Regex.IsMatch(question.xml_mapping_name_type.ToString(), @"^B\d$"))
            {
                filterNameInfo = policyNameInfo.Where(o => o.NameType == question.xml_mapping_name_type.ToString() && o.SectionId == question.xml_section_id.ToString());
            }

            if (filterNameInfo.Count() == 1)
            {
                // Round-trips the entry through JSON, so fields are looked up by their serialized
                // names, the same names used when the answers were written.
                JObject namepInfo = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(filterNameInfo.First()));
                question.xml_response = GetPortalOutputResponse(question.xml_mapping_field, namepInfo);
            }
        }

        /// <summary>
        /// Tolerates a null AddressInfo and, like name info, answers only when exactly one address
        /// has the question's name type.
        /// </summary>
        private static void PopulateAddressInfo(IQuestions question, PortalOutputPolicy policyXML)
        {
            var policyAddressInfo = policyXML.AddressInfo;
            if (policyAddressInfo != null)
            {
                List<PortalOutputAddressInfoAddress> listAddressInfo = policyAddressInfo.ToList();

                var filterAddressInfo = listAddressInfo.Where(o => o.NameType == question.xml_mapping_name_type.ToString());

                if (filterAddressInfo.Count() == 1)
                {
                    JObject addressInfo = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(filterAddressInfo.First()));
                    question.xml_response = GetPortalOutputResponse(question.xml_mapping_field, addressInfo);
                }
            }
        }

        private static void PopulatePaymentInfo(IQuestions question, PortalOutputPolicy policyXML)
        {
            // No response is set until a payment object has been created on the write side.
            var paymentInfo = policyXML.PaymentInfo;
            if (paymentInfo != null)
            {
                JObject temp = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(paymentInfo));
                question.xml_response = GetPortalOutputResponse(question.xml_mapping_field, temp);
            }
        }

        /// <summary>
        /// Reading has a side effect: a missing replacement form is created on the product's
        /// policy. That gives AddToPolicyXMLByMappedObject_ReplacementForm an existing form whose
        /// spouse flag it can carry over. A missing product leaves the response unchanged.
        /// </summary>
        private static void PopulateReplacementForm(IQuestions question, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            var selectedPolicy = GetPolicyByProduct(screen.prod_code, policyXML);
            if (selectedPolicy != null)
            {
                if (selectedPolicy.PortalOutputPolicyReplacementForm == null)
                {
                    selectedPolicy.PortalOutputPolicyReplacementForm = new PortalOutputPolicyReplacementForm();
                }


                JObject temp = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(selectedPolicy.PortalOutputPolicyReplacementForm));
                question.xml_response = GetPortalOutputResponse(question.xml_mapping_field, temp);
            }
        }

        /// <summary>
        /// Also creates an empty authorization on the product when none exists, and reads the field
        /// from it.
        /// </summary>
        private static void PopulateAuthorization(IQuestions question, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            var selectedPolicy = GetPolicyByProduct(screen.prod_code, policyXML);
            if (selectedPolicy != null)
            {
                if (selectedPolicy.PortalOutputPolicyAuthorization == null)
                {
                    selectedPolicy.PortalOutputPolicyAuthorization = new PortalOutputPolicyAuthorization();
                }

                JObject temp = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(selectedPolicy.PortalOutputPolicyAuthorization));
                question.xml_response = GetPortalOutputResponse(question.xml_mapping_field, temp);

                // If user had gone back a screen, then the 'isVisible' field won't be populated with its value. Need to populate here.
                if (!String.IsNullOrEmpty(question.xml_response))
                {
                    question.isVisible = true;
                }
            }
        }

        private static void PopulatePolicyControl(IQuestions question, PortalOutputPolicy policyXML)
        {
            // PolicyControl is read as a whole, so question fields map to its top-level
            // properties.
            var selectedPolicy = policyXML.PolicyControl;
            if (selectedPolicy != null)
            {
                JObject temp = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(selectedPolicy));
                question.xml_response = GetPortalOutputResponse(question.xml_mapping_field, temp);
            }
        }

        private static void PopulatePortalOutput(IQuestions question, PortalOutputPolicy policyXML)
        {
            // The root object is serialized whole, including nested policies and name lists, only
            // to read one top-level field.
            var selectedPolicy = policyXML;
            if (selectedPolicy != null)
            {
                JObject temp = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(selectedPolicy));
                question.xml_response = GetPortalOutputResponse(question.xml_mapping_field, temp);
            }
        }

        /// <summary>
        /// Creates an empty disclosure on the product when missing, like the other per-product
        /// readers.
        /// </summary>
        private static void PopulateDisclosure(IQuestions question, Screen_Navigation screen, PortalOutputPolicy policyXML)
        {
            var selectedPolicy = GetPolicyByProduct(screen.prod_code, policyXML);
            if (selectedPolicy != null)
            {
                if (selectedPolicy.PortalOutputPolicyDisclosure == null)
                {
                    selectedPolicy.PortalOutputPolicyDisclosure = new PortalOutputPolicyDisclosure();
                }

                JObject temp = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(selectedPolicy.PortalOutputPolicyDisclosure));
                question.xml_response = GetPortalOutputResponse(question.xml_mapping_field, temp);
            }
        }

        /// <summary>
        /// Reads one property as a string: a bool true becomes "True", and a missing property or a
        /// JSON null becomes "".
        /// </summary>
        public static string GetPortalOutputResponse(string mapping_field, JObject fields)
        {
            var res = fields.Value<string>(mapping_field);
            if (res != null)
            {
                return res.ToString();
            }
            return "";
        }

        /// <summary>
        /// Clears the caller's lists in place, so every holder of the same list references sees
        /// them empty.
        /// </summary>
        public static void ResetGlobalVars(List<PortalOutputPolicy> policyXML, List<products> selectedProducts, List<PortalOutputPoliciesPolicy> portalPolicies)
        {
            policyXML.Clear();
            selectedProducts.Clear();
            portalPolicies.Clear();
        }

        /// <summary>
        /// Clears the navigation list and, when the main page is a RootPage, builds a new side menu
        /// whose selections navigate through that page. On desktop and tablet the menu is attached
        /// directly; on phone it is attached on the main thread. For other device types the menu is
        /// built but not attached. Exceptions are logged, not rethrown.
        /// </summary>
        public static void ResetMenu(List<Screen_Navigation> screensNavigation, deviceType deviceType)
        {
            try
            {
                screensNavigation.Clear();
                if (Application.Current.MainPage != null)
                {
                    RootPage rootPage = Application.Current.MainPage as RootPage;
                    if (rootPage != null)
                    {
                        var menuPage = new SideMenuPage();

                        // The handler keeps a reference to rootPage. A selected item that is not a
                        // MenuItem is passed on as null.
                        menuPage.Menu.ItemSelected += (sender, e) => rootPage.NavigateTo(rootPage, e.SelectedItem as MenuItem);

                        if (deviceType == deviceType.Desktop || deviceType == deviceType.Tablet)
                        {
                            rootPage.Master = menuPage;
                        }
                        else if (deviceType == deviceType.Phone)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                rootPage.Master = menuPage;
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DRABEVOApp.LogMessage("PolicyXMLHelper.ResetMenu()", ex);
            }
        }

        /// <summary>
        /// For a visible signature question, records the screen that holds it in a PolicyControl
        /// property named after the field plus "ScreenName". For example, field "SpouseSignature"
        /// sets SpouseSignatureScreenName to html_file plus prod_code. When no such property
        /// exists, nothing is recorded.
        /// </summary>
        private static void SetSignatureScreenName(Screen_Navigation screen, IQuestions q, PortalOutputPolicy policyXML)
        {
            if (q.isVisible && q.xml_control_type == "signature")
            {
                var screenNameField = q.xml_mapping_field + "ScreenName";
                var prop = policyXML.PolicyControl.GetType().GetRuntimeProperty(screenNameField);
                if (prop != null)
                {
                    prop.SetValue(policyXML.PolicyControl, screen.html_file + screen.prod_code);
                }
            }
        }

        /// <summary>
        /// Called per question. When a hidden signature question belongs to the current screen
        /// according to PolicyControl, the signature is shown again, the question just after
        /// signatureCheckBoxIdx is hidden, and false is returned so the caller skips visibility
        /// validation. In every other case the incoming flag is returned unchanged.
        /// signatureCheckBoxIdx + 1 must be a valid index, and the stored value must be non-null.
        /// </summary>
        public static bool PerformSignatureVisibilityLogic(Screen_Navigation screen, List<IQuestions> questions, int signatureCheckBoxIdx, bool performVisibilityValidation, IQuestions q, PortalOutputPolicy policyXML)
        {
            // Runs first, but it only acts on visible signatures, so it never affects the hidden
            // case handled below.
            SetSignatureScreenName(screen, q, policyXML);

            if (q.xml_control_type == "signature" && !q.isVisible)
            {
                var screenNameField = q.xml_mapping_field + "ScreenName";
                var prop = policyXML.PolicyControl.GetType().GetRuntimeProperty(screenNameField);
                // For example, html_file "sign.html" and prod_code "P1" give the compared value
                // "sign.htmlP1".
                if (prop != null && prop.GetValue(policyXML.PolicyControl).ToString() == screen.html_file + screen.prod_code)
                {
                    q.isVisible = true;
                    questions[signatureCheckBoxIdx + 1].isVisible = false;
                    performVisibilityValidation = false;
                }
            }

            return performVisibilityValidation;
        }


        /// <summary>
        /// Submits the policy.
        /// </summary>
        /// <returns>The policy.</returns>
        /// <param name="spID">Sp I.</param>
        /// <param name="dbSavedData">Db saved data.</param>
        public static async Task SubmitPolicy(long spID, DRABEVODatabase dbSavedData, AuthResponse agentInfo, object showLastPage, IRestService restService, ILoginStoreService loginService)
        {
            // Requires agent info. Loads the saved policy, sends it, logs the reply and handles
            // the outcome. A reply without "error" (in any case) is treated as a comma-separated
            // list of policy numbers and recorded. A reply that does contain it is rethrown, with
            // one exception handled below.
            try
            {
                
                if (agentInfo == null)
                {
                    throw new Exception("Session expired. Please log in again.");
                }

                var sp = dbSavedData.GetSavedPolicy(spID);
                string policyNumbers = string.Empty;

                policyNumbers = await SubmitPolicyToWS(sp, policyNumbers, restService, agentInfo, 0, DRABEVOApp.LoginKey);
                DRABEVOApp.LogMessage(Constants.LogMsgType.PolicySubmission, "SubmitPolicy " + policyNumbers, agentInfo.AgentCode);

                // save response
                if (!policyNumbers.ToUpper().Contains("ERROR"))
                {
                    ProcessSuccessfulPolicy(sp, policyNumbers, dbSavedData, showLastPage, loginService);
                }
                else
                {
                    if (policyNumbers.ToUpper().Contains("BAD GATEWAY") || policyNumbers.ToUpper().Contains("STATUSCODE: 502"))
                    {
                        // A bad-gateway or 502 error that names the submit call is treated as
                        // accepted and recorded with "Policy Submitted" as its single policy
                        // number. Other 502 replies are thrown.
                        if (policyNumbers.ToUpper().Contains("PROCESSSUBMITPOLICIESASYNC"))
                        {
                            PolicyXMLHelper.ProcessSuccessfulPolicy(sp, "Policy Submitted", dbSavedData, showLastPage, loginService);
                        }
                        else
                        {
                            throw new Exception(policyNumbers);
                        }
                    }
                    else
                    {
                        throw new Exception(policyNumbers);
                    }
                }
                sp = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Submits the policy.
        /// </summary>
        /// <returns>The policy.</returns>
        /// <param name="spID">Sp I.</param>
        /// <param name="dbSavedData">Db saved data.</param>
        public static async Task SubmitPolicy(long spID, string keyvalue, string agentcode,int SessionAgentID, DRABEVODatabase dbSavedData, object showLastPage, IRestService restService, AuthResponse agentInfo)
        {
            // Session-key variant. There is no agent info check here, the decryption key is
            // derived from keyvalue, and SessionAgentID is sent as the agent id.
            try
            {
                var sp = dbSavedData.GetSavedPolicy(spID);
                string policyNumbers = string.Empty;

                policyNumbers = await SubmitPolicyToWS(sp, policyNumbers, restService, agentInfo, SessionAgentID, dbSavedData.GetKey(keyvalue));

                // save response
                if (!policyNumbers.ToUpper().Contains("ERROR"))
                {
                    ProcessSuccessfulPolicy(sp, policyNumbers, keyvalue, agentcode, dbSavedData, showLastPage);
                }
                else
                {
                    // Uses the same rule as the login-key variant: a bad-gateway or 502 reply
                    // naming the submit call is recorded as submitted, and every other error text
                    // is thrown.
                    if (policyNumbers.ToUpper().Contains("BAD GATEWAY") || policyNumbers.ToUpper().Contains("STATUSCODE: 502"))
                    {
                        if (policyNumbers.ToUpper().Contains("PROCESSSUBMITPOLICIESASYNC"))
                        {
                            PolicyXMLHelper.ProcessSuccessfulPolicy(sp, "Policy Submitted", keyvalue, agentcode, dbSavedData, showLastPage);
                        }
                        else
                        {
                            throw new Exception(policyNumbers);
                        }
                    }
                    else
                    {
                        throw new Exception(policyNumbers);
                    }
                }
                sp = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores the record's data decrypted, marks it "Submitted" and saves it, then writes one
        /// policy-number row per comma-separated entry, each with id -1. For example, "A1,A2" gives
        /// two rows, and "Policy Submitted" gives one row holding that text. Entries are not
        /// trimmed, so "A1, A2" stores " A2".
        /// </summary>
        private static void ProcessSuccessfulPolicy(savedPolicies sp, string policyNumbers, DRABEVODatabase dbSavedData, object showLastPage, ILoginStoreService loginService)
        {
            sp.data = Crypto.Decrypt(sp.data, DRABEVOApp.LoginKey);
            sp.Status = "Submitted";
            dbSavedData.SavePolicies_Query_Mobile(sp, DRABEVOApp.LoginKey, true);
            showLastPage = true;

            foreach (var policyNum in policyNumbers.Split(',').ToList())
            {
                var p = new policies();
                p.id = -1;
                p.policy_number = policyNum;
                p.savedpolicyid = sp.id;
                dbSavedData.SavePolicyNumber(p);
            }
        }
        /// <summary>
        /// Same as the login-key version but decrypts with the key derived from keyvalue, stores
        /// the agent code, and passes "Incomplete" as the query status argument while sp.Status is
        /// "Submitted".
        /// </summary>
        private static void ProcessSuccessfulPolicy(savedPolicies sp, string policyNumbers, string keyvalue, string agentcode, DRABEVODatabase dbSavedData, object showLastPage)
        {
            sp.data = Crypto.Decrypt(sp.data, dbSavedData.GetKey(keyvalue));
            sp.Status = "Submitted";           
            sp.agentcode = agentcode;
            dbSavedData.SavePolicies_Query(sp,keyvalue, true,"Incomplete");
            showLastPage = true;

            foreach (var policyNum in policyNumbers.Split(',').ToList())
            {
                var p = new policies();
                p.id = -1;
                p.policy_number = policyNum;
                p.savedpolicyid = sp.id;
                dbSavedData.SavePolicyNumber_Query(p);
            }
        }

        /// <summary>
        /// Sends the saved policy data to the submission service and returns its reply text. The
        /// policyNumbers argument is overwritten on every path that returns. In the SQLite context
        /// an exception becomes "error - " plus its message, which the callers then throw; in the
        /// query context the exception is rethrown.
        /// </summary>
        private static async Task<string> SubmitPolicyToWS(savedPolicies sp, string policyNumbers, IRestService restService, AuthResponse agentInfo, int SessionAgentID=0,string keyval=null)
        {
            try
            {
                // With a key, the data is decrypted, the text "ReplaceHashforIEBrowser" is
                // replaced by "#", and the data is re-encrypted. This changes sp.data itself,
                // which ProcessSuccessfulPolicy later decrypts with the same key.
                if (keyval != null)
                {
                    sp.data = Crypto.Decrypt(sp.data, keyval);
                    sp.data = sp.data.Replace("ReplaceHashforIEBrowser", "#");
                    sp.data = Crypto.Encrypt(sp.data, keyval);
                }          
          
                if (Queries.isSqliteContext)
                {
                    // The SQLite path takes the agent id from the agent info, so agentInfo must be
                    // non-null here.
                    policyNumbers = await restService.ProcessSubmitPoliciesAsync(sp.data, agentInfo.AgentID, "<SUBMISSION_SERVICE_KEY>");
                    // A blank reply is logged and returned as an error string, so the caller does
                    // not store it as a success.
                    if (policyNumbers.Trim() == "")
                    {
                        var err = "SubmitPolicyToWS - submission ws returned blank string. Should contain either 'error' or policy number";
                        DRABEVOApp.LogMessage(Constants.LogMsgType.PolicySubmission, err, agentInfo.AgentCode);
                        policyNumbers = "error - " + err;
                    }
                }
                else
                {
                    // The query path uses the session's agent id, so agentInfo is not read here.
                    int AgentID = 0;
                    AgentID = SessionAgentID;
                    policyNumbers = await restService.ProcessSubmitPoliciesAsync(sp.data, AgentID, "<SUBMISSION_SERVICE_KEY>");
                }
            }
            catch (Exception ex)
            {
                // The "error - " prefix makes SubmitPolicy's case-insensitive "ERROR" check treat
                // the reply as a failure.
                policyNumbers = "error - " + ex.Message;
                if (Queries.isSqliteContext)
                {
                    DRABEVOApp.LogMessage(policyNumbers, ex);
                }
                else
                {
                    throw ex;
                }                
            }
            return policyNumbers;
        }

        #region ActivityIndicator
        static object locker = new object();
        /// <summary>
        /// Expects the page content to be an AbsoluteLayout whose first child is a HybridWebView
        /// and whose second is a StackLayout with an ActivityIndicator first. Showing the spinner
        /// disables the web view, and hiding it enables the web view again. If the layout differs,
        /// the exception is swallowed, and any steps already applied stay in place.
        /// </summary>
        public static void ShowActivityIndicator(bool show, ContentPage cp)
        {
            try
            {
                AbsoluteLayout awv = (AbsoluteLayout)cp.Content;
                (awv.Children[0] as HybridWebView).IsEnabled = !show;
                StackLayout ai = (StackLayout)awv.Children[1];
                (ai.Children[0] as ActivityIndicator).IsRunning = show;
                // Hides the whole indicator panel too, not just the spinner animation, so it takes
                // no space when inactive.
                ai.IsVisible = show;
            }
            catch { }
        }
        #endregion


    }
}

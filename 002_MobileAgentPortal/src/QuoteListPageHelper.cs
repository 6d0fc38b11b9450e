/*
 * Builds the agent's saved-quote list for display by loading the agent's saved records, decrypting
 * each with the supplied key, and filling in two HTML fragments per record: a clickable label and
 * a status/action-button string. Which buttons appear depends on the record's Status and on the
 * decrypted policy's PolicySource. Records whose policy has no Policies are only marked "Delete"
 * inside the loop and are removed after it finishes. Each returned record's data field holds the
 * decrypted JSON, and any exception reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using TelraNo;
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public static class QuoteListPageHelper
    {
        /// <summary>
        /// The key must be the same one the records were encrypted with. Each record's PolicyLabel,
        /// PolicyStatus and data are overwritten in place on the objects the database call
        /// returned.
        /// </summary>
        public static List<savedPolicies> GetSavedPolicies(string agent_code, string key, DRABEVODatabase dbSavedData)        
        {
            try
            {
                List<savedPolicies> saved_policies = dbSavedData.GetSavedPoliciesbyAgentcode(agent_code);
                saved_policies = RemoveOldPolicies(90, saved_policies);

                foreach (savedPolicies sp in saved_policies)
                {
                    // A throwaway object used only to read applicant, state and source. The record
                    // itself keeps a separate decrypted copy (see below).
                    PortalOutputPolicy policy = new PortalOutputPolicy();
                    // Each record is decrypted with the agent's key; a wrong key or corrupt data
                    // throws to the caller.
                    JsonConvert.PopulateObject(Crypto.Decrypt(sp.data, key), policy);                    

                    // Marking instead of removing avoids changing the list while the foreach walks
                    // it, which would throw. Marked entries are dropped after the loop.
                    if (policy.Policies == null)
                    {
                        sp.Status = "Delete";
                        continue;
                    }

                    // NameType "IN" selects the applicant. If there is no match, the
                    // null-conditional chain on the next line yields empty names rather than
                    // throwing.
                    PortalOutputPolicyNameInfoName applicantInformation = (policy.NameInfo.ToList().Where(o => o.NameType == "IN")).FirstOrDefault();
                    // Each part is HTML-encoded before being placed into markup. For example,
                    // first name "Ann " and last name "Lee" in state TX give "Name: Ann Lee,
                    // State:TX".
                    string label = "Name: " + WebUtility.HtmlEncode(applicantInformation?.FirstName?.Trim() ?? "") + " " + WebUtility.HtmlEncode(applicantInformation?.LastName?.Trim() ?? "") + ", State:" + WebUtility.HtmlEncode(policy.PolicyControl.IssueState);

                    // The anchor's CSS class separates consumer-app quotes ("consumer"),
                    // invitations ("invite") and all other sources (no class). Every variant opens
                    // the product page by quote_id.
                    if (policy.PolicySource == "ATCEAPP" || policy.PolicySource == "QTCEAPP")
                    {
                        label = "<a class='consumer' href='#' onclick=OpenProductPage(" + sp.quote_id.ToString() + ")>" + label + "</a>";
                    }
                    else if (policy.PolicySource == "invitation")
                    {
                        label = "<a class='invite' href='#' onclick=OpenProductPage(" + sp.quote_id.ToString() + ")>" + label + "</a>";
                    }
                    else
                    {
                        label = "<a href='#' onclick=OpenProductPage(" + sp.quote_id.ToString() + ")>" + label + "</a>";
                    }
                    sp.PolicyLabel = label;

                    // The record's data is replaced with plaintext so callers get usable JSON. It
                    // is decrypted again because the first result only populated the throwaway
                    // object.
                    sp.data = Crypto.Decrypt(sp.data, key);
                    
                    // Submitted records list their policy numbers from the database, keyed by the
                    // saved record's id.
                    if (sp.Status == "Submitted")
                    {
                        List<policies> policyNumbers = dbSavedData.GetSavedPolicyNumbers(sp.id);
                        string policyNumbersSeparated = String.Join(",", policyNumbers.Select(p => p.policy_number));
                        sp.PolicyStatus = "";
                        foreach (policies p in policyNumbers)
                        {
                            // The test is case-insensitive through ToUpper. A number without
                            // "SUBMITTED" adds a View/Delete button pair; numbers containing it
                            // are collected as text. For example, "SUBMITTED-A" then "SUBMITTED-B"
                            // gives "SUBMITTED-A, SUBMITTED-B".
                            if (!p.policy_number.ToUpper().Contains("SUBMITTED"))
                            {
                                if (policy.PolicySource == "ATCEAPP" || policy.PolicySource == "QTCEAPP")
                                {
                                    // Consumer-app sources use the signPolicy class on both
                                    // buttons; other sources use submitPolicy and deletePolicy.
                                    sp.PolicyStatus += " <button class='signPolicy' onclick=ViewPDF('" + p.policy_number + "')>" + p.policy_number + "</button> <button class='signPolicy' onclick=DeleteQuote(" + sp.quote_id.ToString() + ")>Delete</button>";
                                }
                                else
                                {
                                    sp.PolicyStatus += " <button class='submitPolicy' onclick=ViewPDF('" + p.policy_number + "')>" + p.policy_number + "</button> <button class='deletePolicy' onclick=DeleteQuote(" + sp.quote_id.ToString() + ")>Delete</button>";
                                }
                            }
                            else if (sp.PolicyStatus == "")
                            {
                                sp.PolicyStatus = p.policy_number.ToString();
                            }
                            else
                            {
                                sp.PolicyStatus += ", " + ((string)p.policy_number).ToString();
                            }
                        }
                        sp.PolicyLabel = sp.PolicyLabel.Replace("[VIEWMODE]", "READ-ONLY");
                    }
                    else if (sp.Status == "Complete")
                    {
                        // The Submit button passes sp.id, the saved-record id, whereas every other
                        // button here passes quote_id.
                        if (policy.PolicySource == "ATCEAPP" || policy.PolicySource == "QTCEAPP")
                        {
                            sp.PolicyStatus = "<button class='signPolicy' onclick=SubmitSavedPolicy(" + sp.id.ToString() + ")>Submit</button>";
                        }
                        else
                        {
                            sp.PolicyStatus = "<button class='submitPolicy' onclick=SubmitSavedPolicy(" + sp.id.ToString() + ")>Submit</button>";
                        }
                        sp.PolicyLabel = sp.PolicyLabel.Replace("[VIEWMODE]", "READ-WRITE");
                    }
                    else if (sp.Status == "Incomplete" || sp.Status == "" || sp.Status == null)
                    {
                        if (policy.PolicySource == "ATCEAPP" || policy.PolicySource == "QTCEAPP" || policy.PolicySource == "invitation")
                        {
                            string buttonColor = string.Empty;
                            if (policy.PolicySource == "invitation")
                            {
                                buttonColor = "invitePolicy";
                            }
                            else
                            {
                                buttonColor = "signPolicy";
                            }

                            // The first matching branch wins. Florida non-invitation quotes go to
                            // authorization, then a present disclosure, then replacement flags
                            // (non-invitation only), then the invitation or default buttons. These
                            // branches assume Policies has at least one element and, for
                            // non-invitation sources, a non-null replacement form; otherwise the
                            // exception propagates.
                            if (policy.PolicySource != "invitation" && policy.PolicyControl.IssueState == "FL")
                                sp.PolicyStatus = "<button class='" + buttonColor + "' onclick=OpenAuthorizationPage(" + sp.quote_id.ToString() + ")>Review</button>";
                            else
                            if (policy.Policies[0].PortalOutputPolicyDisclosure != null)
                                sp.PolicyStatus = "<button class='" + buttonColor + "' onclick=OpenDisclosurePage(" + sp.quote_id.ToString() + ")>Review</button>";
                            else if (policy.PolicySource != "invitation" && (policy.Policies[0].PortalOutputPolicyReplacementForm.ShowReplacementForm || policy.Policies[0].PortalOutputPolicyReplacementForm.ShowReplacementFormSpouse))
                                sp.PolicyStatus = "<button class='" + buttonColor + "' onclick=OpenReplacementPage(" + sp.quote_id.ToString() + ")>Review</button>";
                            else if (policy.PolicySource == "invitation")
                                sp.PolicyStatus = "<button class='" + buttonColor + "' onclick=OpenProductPage(" + sp.quote_id.ToString() + ")>Pending/Edit</button> <button class='" + buttonColor + "' onclick=DeleteQuote(" + sp.quote_id.ToString() + ")>Delete</button>";
                            else
                                sp.PolicyStatus = "<button class='" + buttonColor + "' onclick=SignSubmitQuote(" + sp.quote_id.ToString() + ")>Sign/Submit</button> <button class='" + buttonColor + "' onclick=OpenProductPage(" + sp.quote_id.ToString() + ")>Review</button>";
                        }
                        else
                        {
                            // Sources other than consumer apps and invitations always get
                            // Resume/Delete here, whatever the policy contents.
                            sp.PolicyStatus = "<button class='submitPolicy' onclick=OpenProductPage(" + sp.quote_id.ToString() + ")>Resume</button> <button class='deletePolicy' onclick=DeleteQuote(" + sp.quote_id.ToString() + ")>Delete</button>";
                        }
                        sp.PolicyLabel = sp.PolicyLabel.Replace("[VIEWMODE]", "READ-WRITE");
                    }
                }

                // This removes the entries marked during the loop, so callers never see policies
                // whose Policies list was null.
                saved_policies.RemoveAll(s => s.Status == "Delete");
                
                return saved_policies;
            }
            catch (Exception)
            {
                // A failure goes to the caller, so it is not taken for having no saved quotes.
                throw;
            }
            
        }

        private static List<savedPolicies> RemoveOldPolicies(int daysOld, List<savedPolicies> sp)
        {
            return sp;
        }        
    }
}

namespace MobileAgentPortal
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class PortalOutputPolicy
    {

        private string currentPolicyProductCode;


        private string applicantSignatureField;

        private string spouseSignatureField;

        private string agentSignatureField;

        private string applicantSignaturetextboxField;

        private string spouseSignaturetextboxField;

        private string agentSignaturetextboxField;

        private string applicant3SignatureField;

        private string applicant4SignatureField;

        private string applicant5SignatureField;

        private string applicant3SignaturetextboxField;

        private string applicant4SignaturetextboxField;

        private string applicant5SignaturetextboxField;

        private string deliveryMethodField;

        private string electronicConsentField;

        private string agentEmailField;

        private string applicationFormField;

        private string policySourceField;

        private PortalOutputPolicyPolicyControl policyControlField;

        private PortalOutputPolicyNameInfoName[] nameInfoField;

        private PortalOutputAddressInfoAddress[] addressInfoField;

        private PortalOutputPaymentInfoPayment paymentInfoField;

        private PortalOutputPoliciesPolicy[] policiesField;

        private PortalOutputPolicyBenefitInfoBenefit[] benefitInfo;

        private string agentLicenseNumberField;

        private bool isHomeOfficeField;

        private bool proceedWithoutSTPField;

        private string mobileVersion;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DeliveryMethod
        {
            get
            {
                return this.deliveryMethodField;
            }
            set
            {
                this.deliveryMethodField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ElectronicConsent
        {
            get
            {
                return this.electronicConsentField;
            }
            set
            {
                this.electronicConsentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AgentEmail
        {
            get
            {
                return this.agentEmailField;
            }
            set
            {
                this.agentEmailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IsVerified
        {
            get
            {
                return this.isVerifiedField;
            }
            set
            {
                this.isVerifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ApplicationForm
        {
            get
            {
                return this.applicationFormField;
            }
            set
            {
                this.applicationFormField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PolicySource
        {
            get
            {
                return this.policySourceField;
            }
            set
            {
                this.policySourceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("PolicyControl", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PortalOutputPolicyPolicyControl PolicyControl
        {
            get
            {
                return this.policyControlField;
            }
            set
            {
                this.policyControlField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Name", typeof(PortalOutputPolicyNameInfoName), Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PortalOutputPolicyNameInfoName[] NameInfo
        {
            get
            {
                return this.nameInfoField;
            }
            set
            {
                this.nameInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Address", typeof(PortalOutputAddressInfoAddress), Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PortalOutputAddressInfoAddress[] AddressInfo
        {
            get
            {
                return this.addressInfoField;
            }
            set
            {
                this.addressInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Payment", typeof(PortalOutputPaymentInfoPayment), Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PortalOutputPaymentInfoPayment PaymentInfo
        {
            get
            {
                return this.paymentInfoField;
            }
            set
            {
                this.paymentInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Policy", typeof(PortalOutputPoliciesPolicy), Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PortalOutputPoliciesPolicy[] Policies
        {
            get
            {
                return this.policiesField;
            }
            set
            {
                this.policiesField = value;
            }
        }


        public PortalOutputPoliciesPolicy CurrentPolicy
        {
            get
            {
                if (this.Policies != null)
                {
                    PortalOutputPoliciesPolicy output = null;

                    try
                    {
                        if (this.Policies.Length == 0)
                            return null;

                        output = this.Policies.ToList()
                                              .Where(p => p.ProductCode == this.currentPolicyProductCode).ToList()
                                              .FirstOrDefault();
                    }
                    catch (Exception)
                    {
                        output = null;
                    }

                    return output;
                }
                else
                    return null;
            }
        }

        public string CurrentPolicyProductCode
        {
            get
            {
                return this.currentPolicyProductCode;
            }
            set
            {
                this.currentPolicyProductCode = value;
            }
        }

        public string AgentLicenseNumber
        {
            get
            {
                return this.agentLicenseNumberField;
            }
            set
            {
                this.agentLicenseNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool IsHomeOffice
        {
            get
            {
                return this.isHomeOfficeField;
            }
            set
            {
                this.isHomeOfficeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool ProceedWithoutSTP
        {
            get
            {
                return this.proceedWithoutSTPField;
            }
            set
            {
                this.proceedWithoutSTPField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MobileVersion
        {
            get
            {
                return this.mobileVersion;
            }
            set
            {
                this.mobileVersion = value;
            }
        }

        private string isVerifiedField = "1";
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PortalOutputPolicyPolicyControl
    {
        private string companyCodeField = string.Empty;

        private string policynumberField = string.Empty;

        private string signedDateField = string.Empty;

        private System.DateTime issuedDateField = DateTime.Today;

        private string receivedDateField = string.Empty;

        private string underwriterIdField = string.Empty;

        private string issueStateField = string.Empty;

        private string marketCodeField = string.Empty;

        private string servicingAgentField = string.Empty;

        private string agentNameField = string.Empty;

        private string agentAddressField = string.Empty;

        private string agentPhoneField = string.Empty;

        private string levelField = string.Empty;

        private string commmissionSplitField = string.Empty;

        private string clientPolicyRefIdField = string.Empty;

        private string vendorNoteField = string.Empty;

        private string mailPolicyToField = string.Empty;

        private string campaignCodeField = string.Empty;

        private string spouseField = "False";

        private string dependentsField = "False";

        private string dependentsNumberField = string.Empty;

        private string insuredBeneficiariesField = string.Empty;

        private string signedCityStateField = string.Empty;

        private string spouseBeneficiariesField = string.Empty;

        private string applicantSignatureField = "";

        private string applicantSignaturetextboxField = "";

        private string applicant3SignatureField = "";

        private string applicant3SignaturetextboxField = "";

        private string applicant4SignatureField = "";

        private string applicant4SignaturetextboxField = "";

        private string applicant5SignatureField = "";

        private string applicant5SignaturetextboxField = "";

        private string spouseSignatureField = string.Empty;

        private string spouseSignaturetextboxField = string.Empty;

        private string secondApplicantSignatureField = string.Empty;

        private string secondApplicantSignaturetextboxField = string.Empty;

        private string agentSignatureField = string.Empty;

        private string agentSignaturetextboxField = string.Empty;

        private string payerSignatureField = string.Empty;

        private string payerSignaturetextboxField = string.Empty;

        private string ownerSignatureField = string.Empty;

        private string ownerSignaturetextboxField = string.Empty;

        private string jointOwnerSignatureField = string.Empty;

        private string jointOwnerSignaturetextboxField = string.Empty;

        private string ownerSpouseSignatureField = string.Empty;

        private string ownerSpouseSignaturetextboxField = string.Empty;

        private string jointOwnerSpouseSignatureField = string.Empty;

        private string jointOwnerSpouseSignaturetextboxField = string.Empty;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ModePremium
        {
            get
            {
                return this.modePremiumField;
            }
            set
            {
                this.modePremiumField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CompanyCode
        {
            get
            {
                return this.companyCodeField;
            }
            set
            {
                this.companyCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Policynumber
        {
            get
            {
                return this.policynumberField;
            }
            set
            {
                this.policynumberField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SignedDate
        {
            get
            {
                return this.signedDateField;
            }
            set
            {
                this.signedDateField = value;
            }
        }

        public string SignedDateShortFormat
        {
            get
            {
                try
                {
                    DateTime dateCreated;
                    if (DateTime.TryParse(this.signedDateField, out dateCreated))
                        return dateCreated.ToString("MM/dd/yyyy");
                }
                catch (Exception) { }

                return this.signedDateField;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime IssuedDate
        {
            get
            {
                return this.issuedDateField;
            }
            set
            {
                this.issuedDateField = value;
            }
        }

        public string IssuedDateShortFormat
        {
            get
            {
                return this.issuedDateField.ToString("MM/dd/yyyy");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ReceivedDate
        {
            get
            {
                return this.receivedDateField;
            }
            set
            {
                this.receivedDateField = value;
            }
        }

        public string ReceivedDateShortFormat
        {
            get
            {
                if (this.receivedDateField == string.Empty)
                {
                    return DateTime.Today.ToString("MM/dd/yyyy");
                }

                try
                {
                    DateTime dateCreated;
                    if (DateTime.TryParse(this.receivedDateField, out dateCreated))
                        return dateCreated.ToString("MM/dd/yyyy");
                }
                catch (Exception) { }

                return this.receivedDateField;
            }
        }


        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string UnderwriterId
        {
            get
            {
                return this.underwriterIdField;
            }
            set
            {
                this.underwriterIdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IssueState
        {
            get
            {
                return this.issueStateField;
            }
            set
            {
                this.issueStateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MarketCode
        {
            get
            {
                return this.marketCodeField;
            }
            set
            {
                this.marketCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ServicingAgent
        {
            get
            {
                return this.servicingAgentField;
            }
            set
            {
                this.servicingAgentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AgentName
        {
            get
            {
                return this.agentNameField;
            }
            set
            {
                this.agentNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AgentAddress
        {
            get
            {
                return this.agentAddressField;
            }
            set
            {
                this.agentAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AgentPhone
        {
            get
            {
                return this.agentPhoneField;
            }
            set
            {
                this.agentPhoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Level
        {
            get
            {
                return this.levelField;
            }
            set
            {
                this.levelField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CommmissionSplit
        {
            get
            {
                return this.commmissionSplitField;
            }
            set
            {
                this.commmissionSplitField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ClientPolicyRefId
        {
            get
            {
                return this.clientPolicyRefIdField;
            }
            set
            {
                this.clientPolicyRefIdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VendorNote
        {
            get
            {
                return this.vendorNoteField;
            }
            set
            {
                this.vendorNoteField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MailPolicyTo
        {
            get
            {
                return this.mailPolicyToField;
            }
            set
            {
                this.mailPolicyToField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CampaignCode
        {
            get
            {
                return this.campaignCodeField;
            }
            set
            {
                this.campaignCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Spouse
        {
            get
            {
                return this.spouseField;
            }
            set
            {
                this.spouseField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Dependents
        {
            get
            {
                return this.dependentsField;
            }
            set
            {
                this.dependentsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DependentsNumber
        {
            get
            {
                return this.dependentsNumberField;
            }
            set
            {
                this.dependentsNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string InsuredBeneficiaries
        {
            get
            {
                return this.insuredBeneficiariesField;
            }
            set
            {
                this.insuredBeneficiariesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SpouseBeneficiaries
        {
            get
            {
                return this.spouseBeneficiariesField;
            }
            set
            {
                this.spouseBeneficiariesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SignedCityState
        {
            get
            {
                return this.signedCityStateField;
            }
            set
            {
                this.signedCityStateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ApplicantSignature
        {
            get
            {
                return this.applicantSignatureField;
            }
            set
            {
                this.applicantSignatureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ApplicantSignatureTextBox
        {
            get
            {
                return this.applicantSignaturetextboxField;
            }
            set
            {
                this.applicantSignaturetextboxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Applicant3Signature
        {
            get
            {
                return this.applicant3SignatureField;
            }
            set
            {
                this.applicant3SignatureField = value;
            }
        }
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Applicant3SignatureTextBox
        {
            get
            {
                return this.applicant3SignaturetextboxField;
            }
            set
            {
                this.applicant3SignaturetextboxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Applicant4Signature
        {
            get
            {
                return this.applicant4SignatureField;
            }
            set
            {
                this.applicant4SignatureField = value;
            }
        }
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Applicant4SignatureTextBox
        {
            get
            {
                return this.applicant4SignaturetextboxField;
            }
            set
            {
                this.applicant4SignaturetextboxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Applicant5Signature
        {
            get
            {
                return this.applicant5SignatureField;
            }
            set
            {
                this.applicant5SignatureField = value;
            }
        }
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Applicant5SignatureTextBox
        {
            get
            {
                return this.applicant5SignaturetextboxField;
            }
            set
            {
                this.applicant5SignaturetextboxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SpouseSignature
        {
            get
            {
                return this.spouseSignatureField;
            }
            set
            {
                this.spouseSignatureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SpouseSignatureTextBox
        {
            get
            {
                return this.spouseSignaturetextboxField;
            }
            set
            {
                this.spouseSignaturetextboxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SecondApplicantSignature
        {
            get
            {
                return this.secondApplicantSignatureField;
            }
            set
            {
                this.secondApplicantSignatureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SecondApplicantSignatureTextBox
        {
            get
            {
                return this.secondApplicantSignaturetextboxField;
            }
            set
            {
                this.secondApplicantSignaturetextboxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AgentSignature
        {
            get
            {
                return this.agentSignatureField;
            }
            set
            {
                this.agentSignatureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AgentSignatureTextBox
        {
            get
            {
                return this.agentSignaturetextboxField;
            }
            set
            {
                this.agentSignaturetextboxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PayerSignature
        {
            get
            {
                return this.payerSignatureField;
            }
            set
            {
                this.payerSignatureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PayerSignatureTextBox
        {
            get
            {
                return this.payerSignaturetextboxField;
            }
            set
            {
                this.payerSignaturetextboxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProductName
        {
            get
            {
                return this.productNameField;
            }
            set
            {
                this.productNameField = value;
            }
        }

        public string OwnerSignature
        {
            get
            {
                return this.ownerSignatureField;
            }
            set
            {
                this.ownerSignatureField = value;
            }
        }

        public string OwnerSignatureTextBox
        {
            get
            {
                return this.ownerSignaturetextboxField;
            }
            set
            {
                this.ownerSignaturetextboxField = value;
            }
        }

        public string JointOwnerSignature
        {
            get
            {
                return this.jointOwnerSignatureField;
            }
            set
            {
                this.jointOwnerSignatureField = value;
            }
        }

        public string JointOwnerSignatureTextBox
        {
            get
            {
                return this.jointOwnerSignaturetextboxField;
            }
            set
            {
                this.jointOwnerSignaturetextboxField = value;
            }
        }

        public string JointOwnerSpouseSignature
        {
            get
            {
                return this.jointOwnerSpouseSignatureField;
            }
            set
            {
                this.jointOwnerSpouseSignatureField = value;
            }
        }

        public string JointOwnerSpouseSignatureTextBox
        {
            get
            {
                return this.jointOwnerSpouseSignaturetextboxField;
            }
            set
            {
                this.jointOwnerSpouseSignaturetextboxField = value;
            }
        }

        public string OwnerSpouseSignature
        {
            get
            {
                return this.ownerSpouseSignatureField;
            }
            set
            {
                this.ownerSpouseSignatureField = value;
            }
        }

        public string OwnerSpouseSignatureTextBox
        {
            get
            {
                return this.ownerSpouseSignaturetextboxField;
            }
            set
            {
                this.ownerSpouseSignaturetextboxField = value;
            }
        }

        public string SpouseSignatureScreenName
        {
            get
            {
                return this.spouseSignatureScreenNameField;
            }
            set
            {
                this.spouseSignatureScreenNameField = value;
            }
        }

        public string AgentSignatureScreenName
        {
            get
            {
                return this.agentSignatureScreenNameField;
            }
            set
            {
                this.agentSignatureScreenNameField = value;
            }
        }

        public string PayerSignatureScreenName
        {
            get
            {
                return this.payerSignatureScreenNameField;
            }
            set
            {
                this.payerSignatureScreenNameField = value;
            }
        }

        public string OwnerSignatureScreenName
        {
            get
            {
                return this.ownerSignatureScreenNameField;
            }
            set
            {
                this.ownerSignatureScreenNameField = value;
            }
        }

        public string ApplicantSignatureScreenName
        {
            get
            {
                return this.applicantSignatureScreenNameField;
            }
            set
            {
                this.applicantSignatureScreenNameField = value;
            }
        }

        private string productNameField = string.Empty;

        private string modePremiumField = string.Empty;

        private string applicantSignatureScreenNameField = "";

        private string spouseSignatureScreenNameField = "";

        private string agentSignatureScreenNameField = "";

        private string payerSignatureScreenNameField = "";

        private string ownerSignatureScreenNameField = "";

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string HomeOfficeInsuredPolicyNo
        {
            get
            {
                return this.homeofficeInsuredPolicyNoField;
            }
            set
            {
                this.homeofficeInsuredPolicyNoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string HomeOfficeSpousePolicyNo
        {
            get
            {
                return this.homeofficeSpousePolicyNoField;
            }
            set
            {
                this.homeofficeSpousePolicyNoField = value;
            }
        }

        private string homeofficeInsuredPolicyNoField = string.Empty;

        private string homeofficeSpousePolicyNoField = string.Empty;
    }

}

using System;
using System.Xml.Serialization;

namespace MobileAgentPortal
{
  /// <remarks/>
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
  public class PortalOutputPolicyReplacementForm
  {
    private bool showReplacementFormField = true;
    private bool showReplacementFormSpouseField;
    private string replacementDateField;
    private string issueDate1Field;
    private string issueDate2Field;
    private string issueDate3Field;
    private string issueDate1SpouseField;
    private string issueDate2SpouseField;
    private string issueDate3SpouseField;
    private string questionAField;
    private string questionASpouseField;
    private string questionA1Field;
    private string questionA1SpouseField;
    private string questionA2Field;
    private string questionA2SpouseField;
    private string questionBField;
    private string questionBSpouseField;
    private string questionB1Field;
    private string questionB1SpouseField;
    private string questionB2Field;
    private string questionB2SpouseField;
    private string questionCField;
    private string questionCSpouseField;
    private string questionDField;
    private string questionDSpouseField;
    private string inForcePoliciesField;
    private string notInForcePoliciesField;
    private string reasonField;
    private string reasonSpouseField;
    private string otherField;
    private string otherSpouseField;
    private string existingModeOfPayment;
    private string existingModeOfPaymentSpouse;
    private string newModeOfPayment;
    private string newModeOfPaymentSpouse;
    private string nameAndAddressField;
    private string nameAndAddressSpouseField;
    private string nameAndAddressInsuredField;
    private string insuredAddressField;
    private string insuredAddressSpouseField;
    private string replacementPolicyNumberField;
    private string replacementCompanyField;
    private string witnessField;
    private string existingInsuranceNameField;
    private string existingInsuranceNameSpouseField;
    private string newInsuranceNameField;
    private string newInsuranceNameSpouseField;
    private string newInsuranceContractField;
    private string newInsuranceContractSpouseField;
    private string existingInsuranceContractField;
    private string existingInsuranceContractSpouseField;
    private string existingProductNameField;
    private string existingProductNameSpouseField;
    private string newProductNameField;
    private string newProductNameSpouseField;
    private string existingOwnerField;
    private string existingOwnerSpouseField;
    private string newOwnerField;
    private string newOwnerSpouseField;
    private string existingInsuranceAddressField;
    private string existingTypeCoverageField;
    private string existingTypeCoverage2Field;
    private string existingTypeCoverage3Field;
    private string existingTypeCoverageSpouseField;
    private string existingTypeCoverage2SpouseField;
    private string existingTypeCoverage3SpouseField;
    private string existingHowLongField;
    private string existingHowLongSpouseField;
    private string newHowLongField;
    private string newHowLongSpouseField;
    private string loanAmount;
    private string loanAmountSpouse;
    private string loanMode;
    private string loanModeSpouse;
    private string terminationDate;
    private string terminationDateSpouse;
    private string paymentsDate;
    private string paymentsDateSpouse;
    private string paymentsAmount;
    private string paymentsAmountSpouse;
    private string paymentsMode;
    private string paymentsModeSpouse;
    private string surrenderMode;
    private string surrenderModeSpouse;
    private string loanInterest;
    private string loanInterestSpouse;
    private string existingPolicyBenefitsField;
    private string existingPolicyBenefits2Field;
    private string existingPolicyBenefits3Field;
    private string existingPolicyBenefitsSpouseField;
    private string existingPolicyBenefits2SpouseField;
    private string existingPolicyBenefits3SpouseField;
    private string existingEliminationField;
    private string existingEliminationSpouseField;
    private string newEliminationField;
    private string newEliminationSpouseField;
    private string existingDeductibleField;
    private string existingCopayField;
    private string existingDailyBenefitField;
    private string existingBenefitPeriodField;
    private string existingBenefitPeriodSpouseField;
    private string existingCoditionCoveredField;
    private string existingAnnualPremiumField;
    private string existingAnnualPremiumSpouseField;
    private string existingContractValueField;
    private string existingContractValueSpouseField;
    private string newContractValueField;
    private string newContractValueSpouseField;
    private string existingSurrenderValueField;
    private string existingSurrenderValueSpouseField;
    private string newSurrenderValueField;
    private string newSurrenderValueSpouseField;
    private string existingDeathBenefitAmountField;
    private string existingDeathBenefitAmountSpouseField;
    private string newDeathBenefitAmountField;
    private string newDeathBenefitAmountSpouseField;
    private string premiumPayableToAge;
    private string premiumPayableToAgeSpouse;
    private string existingRenewField;
    private string existingQualifyingField;
    private string existingConsiderationsField;
    private string existingConsiderationsSpouseField;
    private string newTypeCoverageField;
    private string newTypeCoverage2Field;
    private string newTypeCoverage3Field;
    private string newTypeCoverageSpouseField;
    private string newTypeCoverage2SpouseField;
    private string newTypeCoverage3SpouseField;
    private string newPolicyBenefitsField;
    private string newPolicyBenefitsSpouseField;
    private string newDailyBenefitField;
    private string newBenefitPeriodField;
    private string newBenefitPeriodSpouseField;
    private string newConditionCoveredField;
    private string newAnnualPremiumField;
    private string newAnnualPremiumSpouseField;
    private string newRenewField;
    private string newQualifyingField;
    private string newConsiderationsField;
    private string newConsiderationsSpouseField;
    private string disenrollmentField;
    private string insurer1Field;
    private string insurer2Field;
    private string insurer3Field;
    private string insurer4Field;
    private string contract1Field;
    private string contract2Field;
    private string contract3Field;
    private string contract4Field;
    private string insured1Field;
    private string insured2Field;
    private string insured3Field;
    private string insured4Field;
    private string rOrF1Field;
    private string rOrF2Field;
    private string rOrF3Field;
    private string newROrF1Field;
    private string newROrF2Field;
    private string newROrF3Field;
    private string insurer1SpouseField;
    private string insurer2SpouseField;
    private string insurer3SpouseField;
    private string insurer4SpouseField;
    private string contract1SpouseField;
    private string contract2SpouseField;
    private string contract3SpouseField;
    private string contract4SpouseField;
    private string insured1SpouseField;
    private string insured2SpouseField;
    private string insured3SpouseField;
    private string insured4SpouseField;
    private string rOrF1SpouseField;
    private string rOrF2SpouseField;
    private string rOrF3SpouseField;
    private string newROrF1SpouseField;
    private string newROrF2SpouseField;
    private string newROrF3SpouseField;
    private string applicantSignatureBox;
    private string spouseSignatureBox;
    private string agentSignatureBox;
    private string ownerSignatureBox;
    private string jointOwnerSignatureBox;
    private string ownerSpouseSignatureBox;
    private string jointOwnerSpouseSignatureBox;
    private string agentPhoneField;
    private string agentLicenseNumberField;
    private string agentLicenseNumberSpouseField;
    private string explain1Field;
    private string explain2Field;
    private string explain3Field;
    private string explain4Field;
    private string explain5Field;
    private string explain6Field;
    private string explain7Field;
    private string explain1SpouseField;
    private string explain2SpouseField;
    private string explain3SpouseField;
    private string explain4SpouseField;
    private string explain5SpouseField;
    private string explain6SpouseField;
    private string explain7SpouseField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ReplacementDate
    {
      get
      {
        return this.replacementDateField;
      }
      set
      {
        this.replacementDateField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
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

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string AgentLicenseNumberSpouse
    {
      get
      {
        return this.agentLicenseNumberSpouseField;
      }
      set
      {
        this.agentLicenseNumberSpouseField = value;
      }
    }

    /// <remarks/>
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

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string IssueDate1
    {
      get
      {
        return this.issueDate1Field;
      }
      set
      {
        this.issueDate1Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string IssueDate2
    {
      get
      {
        return this.issueDate2Field;
      }
      set
      {
        this.issueDate2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string IssueDate3
    {
      get
      {
        return this.issueDate3Field;
      }
      set
      {
        this.issueDate3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string IssueDate1Spouse
    {
      get
      {
        return this.issueDate1SpouseField;
      }
      set
      {
        this.issueDate1SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string IssueDate2Spouse
    {
      get
      {
        return this.issueDate2SpouseField;
      }
      set
      {
        this.issueDate2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string IssueDate3Spouse
    {
      get
      {
        return this.issueDate3SpouseField;
      }
      set
      {
        this.issueDate3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionA
    {
      get
      {
        return this.questionAField;
      }
      set
      {
        this.questionAField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionASpouse
    {
      get
      {
        return this.questionASpouseField;
      }
      set
      {
        this.questionASpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionA1
    {
      get
      {
        return this.questionA1Field;
      }
      set
      {
        this.questionA1Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionA1Spouse
    {
      get
      {
        return this.questionA1SpouseField;
      }
      set
      {
        this.questionA1SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionA2
    {
      get
      {
        return this.questionA2Field;
      }
      set
      {
        this.questionA2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionA2Spouse
    {
      get
      {
        return this.questionA2SpouseField;
      }
      set
      {
        this.questionA2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionB
    {
      get
      {
        return this.questionBField;
      }
      set
      {
        this.questionBField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionBSpouse
    {
      get
      {
        return this.questionBSpouseField;
      }
      set
      {
        this.questionBSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionB1
    {
      get
      {
        return this.questionB1Field;
      }
      set
      {
        this.questionB1Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionB1Spouse
    {
      get
      {
        return this.questionB1SpouseField;
      }
      set
      {
        this.questionB1SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionB2
    {
      get
      {
        return this.questionB2Field;
      }
      set
      {
        this.questionB2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionB2Spouse
    {
      get
      {
        return this.questionB2SpouseField;
      }
      set
      {
        this.questionB2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionC
    {
      get
      {
        return this.questionCField;
      }
      set
      {
        this.questionCField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionCSpouse
    {
      get
      {
        return this.questionCSpouseField;
      }
      set
      {
        this.questionCSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionD
    {
      get
      {
        return this.questionDField;
      }
      set
      {
        this.questionDField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string QuestionDSpouse
    {
      get
      {
        return this.questionDSpouseField;
      }
      set
      {
        this.questionDSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string InForcePolicies
    {
      get
      {
        return this.inForcePoliciesField;
      }
      set
      {
        this.inForcePoliciesField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NotInForcePolicies
    {
      get
      {
        return this.notInForcePoliciesField;
      }
      set
      {
        this.notInForcePoliciesField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Reason
    {
      get
      {
        return this.reasonField;
      }
      set
      {
        this.reasonField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ReasonSpouse
    {
      get
      {
        return this.reasonSpouseField;
      }
      set
      {
        this.reasonSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Other
    {
      get
      {
        return this.otherField;
      }
      set
      {
        this.otherField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string OtherSpouse
    {
      get
      {
        return this.otherSpouseField;
      }
      set
      {
        this.otherSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingModeOfPayment
    {
      get
      {
        return this.existingModeOfPayment;
      }
      set
      {
        this.existingModeOfPayment = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingModeOfPaymentSpouse
    {
      get
      {
        return this.existingModeOfPaymentSpouse;
      }
      set
      {
        this.existingModeOfPaymentSpouse = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewModeOfPayment
    {
      get
      {
        return this.newModeOfPayment;
      }
      set
      {
        this.newModeOfPayment = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewModeOfPaymentSpouse
    {
      get
      {
        return this.newModeOfPaymentSpouse;
      }
      set
      {
        this.newModeOfPaymentSpouse = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NameAndAddress
    {
      get
      {
        return this.nameAndAddressField;
      }
      set
      {
        this.nameAndAddressField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NameAndAddressInsured
    {
      get
      {
        return this.nameAndAddressInsuredField;
      }
      set
      {
        this.nameAndAddressInsuredField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string InsuredAddress
    {
      get
      {
        return this.insuredAddressField;
      }
      set
      {
        this.insuredAddressField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string InsuredAddressSpouse
    {
      get
      {
        return this.insuredAddressSpouseField;
      }
      set
      {
        this.insuredAddressSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NameAndAddressSpouse
    {
      get
      {
        return this.nameAndAddressSpouseField;
      }
      set
      {
        this.nameAndAddressSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ReplacementPolicyNumber
    {
      get
      {
        return this.replacementPolicyNumberField;
      }
      set
      {
        this.replacementPolicyNumberField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ReplacementCompany
    {
      get
      {
        return this.replacementCompanyField;
      }
      set
      {
        this.replacementCompanyField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Witness
    {
      get
      {
        return this.witnessField;
      }
      set
      {
        this.witnessField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingOwner
    {
      get
      {
        return this.existingOwnerField;
      }
      set
      {
        this.existingOwnerField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingOwnerSpouse
    {
      get
      {
        return this.existingOwnerSpouseField;
      }
      set
      {
        this.existingOwnerSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewOwner
    {
      get
      {
        return this.newOwnerField;
      }
      set
      {
        this.newOwnerField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewOwnerSpouse
    {
      get
      {
        return this.newOwnerSpouseField;
      }
      set
      {
        this.newOwnerSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingInsuranceName
    {
      get
      {
        return this.existingInsuranceNameField;
      }
      set
      {
        this.existingInsuranceNameField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingInsuranceNameSpouse
    {
      get
      {
        return this.existingInsuranceNameSpouseField;
      }
      set
      {
        this.existingInsuranceNameSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewInsuranceName
    {
      get
      {
        return this.newInsuranceNameField;
      }
      set
      {
        this.newInsuranceNameField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewInsuranceNameSpouse
    {
      get
      {
        return this.newInsuranceNameSpouseField;
      }
      set
      {
        this.newInsuranceNameSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewInsuranceContract
    {
      get
      {
        return this.newInsuranceContractField;
      }
      set
      {
        this.newInsuranceContractField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewInsuranceContractSpouse
    {
      get
      {
        return this.newInsuranceContractSpouseField;
      }
      set
      {
        this.newInsuranceContractSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingProductName
    {
      get
      {
        return this.existingProductNameField;
      }
      set
      {
        this.existingProductNameField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingProductNameSpouse
    {
      get
      {
        return this.existingProductNameSpouseField;
      }
      set
      {
        this.existingProductNameSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewProductName
    {
      get
      {
        return this.newProductNameField;
      }
      set
      {
        this.newProductNameField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewProductNameSpouse
    {
      get
      {
        return this.newProductNameSpouseField;
      }
      set
      {
        this.newProductNameSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingInsuranceContract
    {
      get
      {
        return this.existingInsuranceContractField;
      }
      set
      {
        this.existingInsuranceContractField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingInsuranceContractSpouse
    {
      get
      {
        return this.existingInsuranceContractSpouseField;
      }
      set
      {
        this.existingInsuranceContractSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingInsuranceAddress
    {
      get
      {
        return this.existingInsuranceAddressField;
      }
      set
      {
        this.existingInsuranceAddressField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingTypeCoverage
    {
      get
      {
        return this.existingTypeCoverageField;
      }
      set
      {
        this.existingTypeCoverageField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingTypeCoverage2
    {
      get
      {
        return this.existingTypeCoverage2Field;
      }
      set
      {
        this.existingTypeCoverage2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingTypeCoverage3
    {
      get
      {
        return this.existingTypeCoverage3Field;
      }
      set
      {
        this.existingTypeCoverage3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingTypeCoverageSpouse
    {
      get
      {
        return this.existingTypeCoverageSpouseField;
      }
      set
      {
        this.existingTypeCoverageSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingTypeCoverage2Spouse
    {
      get
      {
        return this.existingTypeCoverage2SpouseField;
      }
      set
      {
        this.existingTypeCoverage2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingTypeCoverage3Spouse
    {
      get
      {
        return this.existingTypeCoverage3SpouseField;
      }
      set
      {
        this.existingTypeCoverage3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingHowLong
    {
      get
      {
        return this.existingHowLongField;
      }
      set
      {
        this.existingHowLongField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingHowLongSpouse
    {
      get
      {
        return this.existingHowLongSpouseField;
      }
      set
      {
        this.existingHowLongSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewHowLong
    {
      get
      {
        return this.newHowLongField;
      }
      set
      {
        this.newHowLongField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewHowLongSpouse
    {
      get
      {
        return this.newHowLongSpouseField;
      }
      set
      {
        this.newHowLongSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string PaymentsMode
    {
      get
      {
        return this.paymentsMode;
      }
      set
      {
        this.paymentsMode = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string PaymentsModeSpouse
    {
      get
      {
        return this.paymentsModeSpouse;
      }
      set
      {
        this.paymentsModeSpouse = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string PaymentsAmount
    {
      get
      {
        return this.paymentsAmount;
      }
      set
      {
        this.paymentsAmount = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string PaymentsAmountSpouse
    {
      get
      {
        return this.paymentsAmountSpouse;
      }
      set
      {
        this.paymentsAmountSpouse = value;
      }
    }


    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string PaymentsDate
    {
      get
      {
        return paymentsDate;
      }
      set
      {
        paymentsDate = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string PaymentsDateSpouse
    {
      get
      {
        return this.paymentsDateSpouse;
      }
      set
      {
        this.paymentsDateSpouse = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string TerminationDate
    {
      get
      {
        return this.terminationDate;
      }
      set
      {
        this.terminationDate = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string TerminationDateSpouse
    {
      get
      {
        return this.terminationDateSpouse;
      }
      set
      {
        this.terminationDateSpouse = value;
      }
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string LoanInterest
    {
      get
      {
        return this.loanInterest;
      }
      set
      {
        this.loanInterest = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string LoanInterestSpouse
    {
      get
      {
        return this.loanInterestSpouse;
      }
      set
      {
        this.loanInterestSpouse = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string LoanMode
    {
      get
      {
        return this.loanMode;
      }
      set
      {
        this.loanMode = value;
      }
    }
        /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LoanModeSpouse
        {
            get
            {
                return this.loanModeSpouse;
            }
            set
            {
                this.loanModeSpouse = value;
            }
        }

        /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string SurrenderMode
    {
      get
      {
        return this.surrenderMode;
      }
      set
      {
        this.surrenderMode = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string SurrenderModeSpouse
    {
      get
      {
        return this.surrenderModeSpouse;
      }
      set
      {
        this.surrenderModeSpouse = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string LoanAmount
    {
      get
      {
        return this.loanAmount;
      }
      set
      {
        this.loanAmount = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string LoanAmountSpouse
    {
      get
      {
        return this.loanAmountSpouse;
      }
      set
      {
        this.loanAmountSpouse = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingPolicyBenefits
    {
      get
      {
        return this.existingPolicyBenefitsField;
      }
      set
      {
        this.existingPolicyBenefitsField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingPolicyBenefits2
    {
      get
      {
        return this.existingPolicyBenefits2Field;
      }
      set
      {
        this.existingPolicyBenefits2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingPolicyBenefits3
    {
      get
      {
        return this.existingPolicyBenefits3Field;
      }
      set
      {
        this.existingPolicyBenefits3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingPolicyBenefitsSpouse
    {
      get
      {
        return this.existingPolicyBenefitsSpouseField;
      }
      set
      {
        this.existingPolicyBenefitsSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingPolicyBenefits2Spouse
    {
      get
      {
        return this.existingPolicyBenefits2SpouseField;
      }
      set
      {
        this.existingPolicyBenefits2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingPolicyBenefits3Spouse
    {
      get
      {
        return this.existingPolicyBenefits3SpouseField;
      }
      set
      {
        this.existingPolicyBenefits3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingElimination
    {
      get
      {
        return this.existingEliminationField;
      }
      set
      {
        this.existingEliminationField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingEliminationSpouse
    {
      get
      {
        return this.existingEliminationSpouseField;
      }
      set
      {
        this.existingEliminationSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewElimination
    {
      get
      {
        return this.newEliminationField;
      }
      set
      {
        this.newEliminationField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewEliminationSpouse
    {
      get
      {
        return this.newEliminationSpouseField;
      }
      set
      {
        this.newEliminationSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingDeductible
    {
      get
      {
        return this.existingDeductibleField;
      }
      set
      {
        this.existingDeductibleField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingCopay
    {
      get
      {
        return this.existingCopayField;
      }
      set
      {
        this.existingCopayField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingDailyBenefit
    {
      get
      {
        return this.existingDailyBenefitField;
      }
      set
      {
        this.existingDailyBenefitField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingBenefitPeriod
    {
      get
      {
        return this.existingBenefitPeriodField;
      }
      set
      {
        this.existingBenefitPeriodField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingBenefitPeriodSpouse
    {
      get
      {
        return this.existingBenefitPeriodSpouseField;
      }
      set
      {
        this.existingBenefitPeriodSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingCoditionCovered
    {
      get
      {
        return this.existingCoditionCoveredField;
      }
      set
      {
        this.existingCoditionCoveredField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingAnnualPremium
    {
      get
      {
        return this.existingAnnualPremiumField;
      }
      set
      {
        this.existingAnnualPremiumField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingAnnualPremiumSpouse
    {
      get
      {
        return this.existingAnnualPremiumSpouseField;
      }
      set
      {
        this.existingAnnualPremiumSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingContractValue
    {
      get
      {
        return this.existingContractValueField;
      }
      set
      {
        this.existingContractValueField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingContractValueSpouse
    {
      get
      {
        return this.existingContractValueSpouseField;
      }
      set
      {
        this.existingContractValueSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewContractValue
    {
      get
      {
        return this.newContractValueField;
      }
      set
      {
        this.newContractValueField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewContractValueSpouse
    {
      get
      {
        return this.newContractValueSpouseField;
      }
      set
      {
        this.newContractValueSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingSurrenderValue
    {
      get
      {
        return this.existingSurrenderValueField;
      }
      set
      {
        this.existingSurrenderValueField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingSurrenderValueSpouse
    {
      get
      {
        return this.existingSurrenderValueSpouseField;
      }
      set
      {
        this.existingSurrenderValueSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewSurrenderValue
    {
      get
      {
        return this.newSurrenderValueField;
      }
      set
      {
        this.newSurrenderValueField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewSurrenderValueSpouse
    {
      get
      {
        return this.newSurrenderValueSpouseField;
      }
      set
      {
        this.newSurrenderValueSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingDeathBenefitAmount
    {
      get
      {
        return this.existingDeathBenefitAmountField;
      }
      set
      {
        this.existingDeathBenefitAmountField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingDeathBenefitAmountSpouse
    {
      get
      {
        return this.existingDeathBenefitAmountSpouseField;
      }
      set
      {
        this.existingDeathBenefitAmountSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewDeathBenefitAmount
    {
      get
      {
        return this.newDeathBenefitAmountField;
      }
      set
      {
        this.newDeathBenefitAmountField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewDeathBenefitAmountSpouse
    {
      get
      {
        return this.newDeathBenefitAmountSpouseField;
      }
      set
      {
        this.newDeathBenefitAmountSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string PremiumPayableToAge
    {
      get
      {
        return this.premiumPayableToAge;
      }
      set
      {
        this.premiumPayableToAge = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string PremiumPayableToAgeSpouse
    {
      get
      {
        return this.premiumPayableToAgeSpouse;
      }
      set
      {
        this.premiumPayableToAgeSpouse = value;
      }
    }

      /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingRenew
    {
      get
      {
        return this.existingRenewField;
      }
      set
      {
        this.existingRenewField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingQualifying
    {
      get
      {
        return this.existingQualifyingField;
      }
      set
      {
        this.existingQualifyingField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingConsiderations
    {
      get
      {
        return this.existingConsiderationsField;
      }
      set
      {
        this.existingConsiderationsField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ExistingConsiderationsSpouse
    {
      get
      {
        return this.existingConsiderationsSpouseField;
      }
      set
      {
        this.existingConsiderationsSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewTypeCoverage
    {
      get
      {
        return this.newTypeCoverageField;
      }
      set
      {
        this.newTypeCoverageField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewTypeCoverage2
    {
      get
      {
        return this.newTypeCoverage2Field;
      }
      set
      {
        this.newTypeCoverage2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewTypeCoverage3
    {
      get
      {
        return this.newTypeCoverage3Field;
      }
      set
      {
        this.newTypeCoverage3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewTypeCoverageSpouse
    {
      get
      {
        return this.newTypeCoverageSpouseField;
      }
      set
      {
        this.newTypeCoverageSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewTypeCoverage2Spouse
    {
      get
      {
        return this.newTypeCoverage2SpouseField;
      }
      set
      {
        this.newTypeCoverage2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewTypeCoverage3Spouse
    {
      get
      {
        return this.newTypeCoverage3SpouseField;
      }
      set
      {
        this.newTypeCoverage3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewPolicyBenefits
    {
      get
      {
        return this.newPolicyBenefitsField;
      }
      set
      {
        this.newPolicyBenefitsField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewPolicyBenefitsSpouse
    {
      get
      {
        return this.newPolicyBenefitsSpouseField;
      }
      set
      {
        this.newPolicyBenefitsSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewDailyBenefit
    {
      get
      {
        return this.newDailyBenefitField;
      }
      set
      {
        this.newDailyBenefitField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewBenefitPeriod
    {
      get
      {
        return this.newBenefitPeriodField;
      }
      set
      {
        this.newBenefitPeriodField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewBenefitPeriodSpouse
    {
      get
      {
        return this.newBenefitPeriodSpouseField;
      }
      set
      {
        this.newBenefitPeriodSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewConditionCovered
    {
      get
      {
        return this.newConditionCoveredField;
      }
      set
      {
        this.newConditionCoveredField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewAnnualPremium
    {
      get
      {
        return this.newAnnualPremiumField;
      }
      set
      {
        this.newAnnualPremiumField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewAnnualPremiumSpouse
    {
      get
      {
        return this.newAnnualPremiumSpouseField;
      }
      set
      {
        this.newAnnualPremiumSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewRenew
    {
      get
      {
        return this.newRenewField;
      }
      set
      {
        this.newRenewField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewQualifying
    {
      get
      {
        return this.newQualifyingField;
      }
      set
      {
        this.newQualifyingField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewConsiderations
    {
      get
      {
        return this.newConsiderationsField;
      }
      set
      {
        this.newConsiderationsField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewConsiderationsSpouse
    {
      get
      {
        return this.newConsiderationsSpouseField;
      }
      set
      {
        this.newConsiderationsSpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Disenrollment
    {
      get
      {
        return this.disenrollmentField;
      }
      set
      {
        this.disenrollmentField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insurer1
    {
      get
      {
        return this.insurer1Field;
      }
      set
      {
        this.insurer1Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insurer2
    {
      get
      {
        return this.insurer2Field;
      }
      set
      {
        this.insurer2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insurer3
    {
      get
      {
        return this.insurer3Field;
      }
      set
      {
        this.insurer3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insurer4
    {
      get
      {
        return this.insurer4Field;
      }
      set
      {
        this.insurer4Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Contract1
    {
      get
      {
        return this.contract1Field;
      }
      set
      {
        this.contract1Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Contract2
    {
      get
      {
        return this.contract2Field;
      }
      set
      {
        this.contract2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Contract3
    {
      get
      {
        return this.contract3Field;
      }
      set
      {
        this.contract3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Contract4
    {
      get
      {
        return this.contract4Field;
      }
      set
      {
        this.contract4Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insured1
    {
      get
      {
        return this.insured1Field;
      }
      set
      {
        this.insured1Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insured2
    {
      get
      {
        return this.insured2Field;
      }
      set
      {
        this.insured2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insured3
    {
      get
      {
        return this.insured3Field;
      }
      set
      {
        this.insured3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insured4
    {
      get
      {
        return this.insured4Field;
      }
      set
      {
        this.insured4Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ROrF1
    {
      get
      {
        return this.rOrF1Field;
      }
      set
      {
        this.rOrF1Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ROrF2
    {
      get
      {
        return this.rOrF2Field;
      }
      set
      {
        this.rOrF2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ROrF3
    {
      get
      {
        return this.rOrF3Field;
      }
      set
      {
        this.rOrF3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewROrF1
    {
      get
      {
        return this.newROrF1Field;
      }
      set
      {
        this.newROrF1Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewROrF2
    {
      get
      {
        return this.newROrF2Field;
      }
      set
      {
        this.newROrF2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewROrF3
    {
      get
      {
        return this.newROrF3Field;
      }
      set
      {
        this.newROrF3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insurer1Spouse
    {
      get
      {
        return this.insurer1SpouseField;
      }
      set
      {
        this.insurer1SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insurer2Spouse
    {
      get
      {
        return this.insurer2SpouseField;
      }
      set
      {
        this.insurer2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insurer3Spouse
    {
      get
      {
        return this.insurer3SpouseField;
      }
      set
      {
        this.insurer3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insurer4Spouse
    {
      get
      {
        return this.insurer4SpouseField;
      }
      set
      {
        this.insurer4SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Contract1Spouse
    {
      get
      {
        return this.contract1SpouseField;
      }
      set
      {
        this.contract1SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Contract2Spouse
    {
      get
      {
        return this.contract2SpouseField;
      }
      set
      {
        this.contract2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Contract3Spouse
    {
      get
      {
        return this.contract3SpouseField;
      }
      set
      {
        this.contract3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Contract4Spouse
    {
      get
      {
        return this.contract4SpouseField;
      }
      set
      {
        this.contract4SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insured1Spouse
    {
      get
      {
        return this.insured1SpouseField;
      }
      set
      {
        this.insured1SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insured2Spouse
    {
      get
      {
        return this.insured2SpouseField;
      }
      set
      {
        this.insured2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insured3Spouse
    {
      get
      {
        return this.insured3SpouseField;
      }
      set
      {
        this.insured3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Insured4Spouse
    {
      get
      {
        return this.insured4SpouseField;
      }
      set
      {
        this.insured4SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ROrF1Spouse
    {
      get
      {
        return this.rOrF1SpouseField;
      }
      set
      {
        this.rOrF1SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ROrF2Spouse
    {
      get
      {
        return this.rOrF2SpouseField;
      }
      set
      {
        this.rOrF2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ROrF3Spouse
    {
      get
      {
        return this.rOrF3SpouseField;
      }
      set
      {
        this.rOrF3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewROrF1Spouse
    {
      get
      {
        return this.newROrF1SpouseField;
      }
      set
      {
        this.newROrF1SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewROrF2Spouse
    {
      get
      {
        return this.newROrF2SpouseField;
      }
      set
      {
        this.newROrF2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NewROrF3Spouse
    {
      get
      {
        return this.newROrF3SpouseField;
      }
      set
      {
        this.newROrF3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain1
    {
      get
      {
        return this.explain1Field;
      }
      set
      {
        this.explain1Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain2
    {
      get
      {
        return this.explain2Field;
      }
      set
      {
        this.explain2Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain3
    {
      get
      {
        return this.explain3Field;
      }
      set
      {
        this.explain3Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain4
    {
      get
      {
        return this.explain4Field;
      }
      set
      {
        this.explain4Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain5
    {
      get
      {
        return this.explain5Field;
      }
      set
      {
        this.explain5Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain6
    {
      get
      {
        return this.explain6Field;
      }
      set
      {
        this.explain6Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain7
    {
      get
      {
        return this.explain7Field;
      }
      set
      {
        this.explain7Field = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain1Spouse
    {
      get
      {
        return this.explain1SpouseField;
      }
      set
      {
        this.explain1SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain2Spouse
    {
      get
      {
        return this.explain2SpouseField;
      }
      set
      {
        this.explain2SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain3Spouse
    {
      get
      {
        return this.explain3SpouseField;
      }
      set
      {
        this.explain3SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain4Spouse
    {
      get
      {
        return this.explain4SpouseField;
      }
      set
      {
        this.explain4SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain5Spouse
    {
      get
      {
        return this.explain5SpouseField;
      }
      set
      {
        this.explain5SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain6Spouse
    {
      get
      {
        return this.explain6SpouseField;
      }
      set
      {
        this.explain6SpouseField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Explain7Spouse
    {
      get
      {
        return this.explain7SpouseField;
      }
      set
      {
        this.explain7SpouseField = value;
      }
    }

    public bool ShowReplacementForm
    {
      get
      {
        return this.showReplacementFormField;
      }
      set
      {
        this.showReplacementFormField = value;
      }
    }

    public bool ShowReplacementFormSpouse
    {
      get
      {
        return this.showReplacementFormSpouseField;
      }
      set
      {
        this.showReplacementFormSpouseField = value;
      }
    }

    public bool ShowReplacementFormDependents { get; set; }

    public string ApplicantSignatureBox
    {
      get
      {
        return this.applicantSignatureBox;
      }
      set
      {
        this.applicantSignatureBox = value;
      }
    }

    public string OwnerSignatureBox
    {
      get
      {
        return this.ownerSignatureBox;
      }
      set
      {
        this.ownerSignatureBox = value;
      }
    }
    public string JointOwnerSignatureBox
    {
      get
      {
        return this.jointOwnerSignatureBox;
      }
      set
      {
        this.jointOwnerSignatureBox = value;
      }
    }
    public string OwnerSpouseSignatureBox
    {
      get
      {
        return this.ownerSpouseSignatureBox;
      }
      set
      {
        this.ownerSpouseSignatureBox = value;
      }
    }
    public string JointOwnerSpouseSignatureBox
    {
      get
      {
        return this.jointOwnerSpouseSignatureBox;
      }
      set
      {
        this.jointOwnerSpouseSignatureBox = value;
      }
    }

    public string SpouseSignatureBox
    {
      get
      {
        return this.spouseSignatureBox;
      }
      set
      {
        this.spouseSignatureBox = value;
      }
    }

    public string AgentSignatureBox
    {
      get
      {
        return this.agentSignatureBox;
      }
      set
      {
        this.agentSignatureBox = value;
      }
    }
  }
}

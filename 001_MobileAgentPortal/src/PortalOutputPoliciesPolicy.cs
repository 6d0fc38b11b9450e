using Newtonsoft.Json;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace MobileAgentPortal
{
   [System.SerializableAttribute()]
   [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
   public class PortalOutputPoliciesPolicy
   {
      private string categoryIDField;
      private string categoryDescField;
      private string productCodeField;
      private string productDescField;
      private PortalOutputPolicyBenefitInfoBenefit[] benefitInfoForInsuredField;
      private PortalOutputPolicyBenefitInfoBenefit[] benefitInfoForSpouseField;
      private string beneficiariesField;
      private string annualPremINField;
      private string annualPremSPField;
      private string modePremINField;
      private string modePremSPField;
      private string appFeeINField;
      private string appFeeSPField;
      private string ropFactorINField;
      private string ropFactorSPField;
      private string baseAmountINField;
      private string baseAmountSPField;
      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string CategoryID
      {
         get
         {
            return this.categoryIDField;
         }
         set
         {
            this.categoryIDField = value;
         }
      }
      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string CategoryDesc
      {
         get
         {
            return this.categoryDescField;
         }
         set
         {
            this.categoryDescField = value;
         }
      }

      private string spouseField = "False";

      private string dependentsField = "False";

      private string cancerSPField = "False";

      private string cancerINField = "False";
      string uwClassField = string.Empty;
      string eighteenPlusField = string.Empty;
      string smokerField = string.Empty;
      string uwClassSpouseField = string.Empty;
      string eighteenPlusSpouseField = string.Empty;
      string smokerSpouseField = string.Empty;

      private PolicyHealthQuestion[] policyHealthQuestionsForInsuredField;
      private PolicyHealthQuestion[] policyHealthQuestionsForSpouseField;
      private PolicyHealthQuestion[] policyHealthQuestionsForDependentsField;
      private PortalOutputPolicyReplacementForm portalOutputPolicyReplacementFormField;
      private PortalOutputPolicyAuthorization portalOutputPolicyAuthorizationField;
      private SecurityQuestions[] securityQuestionsField;
      private PortalOutputPolicyDisclosure portalOutputPolicyDisclosureField;
      private string companyCodeField;
      private string guaranteeIssueField;
      string increaseBenefitsField = "False";
      string increaseBenefitAmountField = string.Empty;
      string increaseBenefitPolicyField = string.Empty;
      string increaseBenefitsSPField = "False";
      string increaseBenefitAmountSPField = string.Empty;
      string increaseBenefitPolicySPField = string.Empty;
      private string guaranteeIssueSPField;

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
      public string GuaranteeIssue
      {
         get
         {
            return this.guaranteeIssueField;
         }
         set
         {
            this.guaranteeIssueField = value;
         }
      }
      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string GuaranteeIssueSP
      {
         get
         {
            return this.guaranteeIssueSPField;
         }
         set
         {
            this.guaranteeIssueSPField = value;
         }
      }
      [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string ProductCode
      {
         get
         {
            return this.productCodeField;
         }
         set
         {
            this.productCodeField = value;
         }
      }
      [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string ProductDesc
      {
         get
         {
            return this.productDescField;
         }
         set
         {
            this.productDescField = value;
         }
      }
      [System.Xml.Serialization.XmlArrayItemAttribute("Benefit", typeof(PortalOutputPolicyBenefitInfoBenefit), Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
      [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public PortalOutputPolicyBenefitInfoBenefit[] BenefitInfoForSpouse
      {
         get
         {
            return this.benefitInfoForSpouseField;
         }
         set
         {
            this.benefitInfoForSpouseField = value;
         }
      }
      [System.Xml.Serialization.XmlArrayItemAttribute("Benefit", typeof(PortalOutputPolicyBenefitInfoBenefit), Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
      [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public PortalOutputPolicyBenefitInfoBenefit[] BenefitInfoForInsured
      {
         get
         {
            return this.benefitInfoForInsuredField;
         }
         set
         {
            this.benefitInfoForInsuredField = value;
         }
      }

      [System.Xml.Serialization.XmlArrayItemAttribute("HealthQuestion", typeof(HealthQuestion), IsNullable=false)]
      [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public PolicyHealthQuestion[] PolicyHealthQuestionsForInsured
      {
         get
         {
            return this.policyHealthQuestionsForInsuredField;
         }
         set
         {
            this.policyHealthQuestionsForInsuredField = value;
         }
      }

      [System.Xml.Serialization.XmlArrayItemAttribute("HealthQuestion", typeof(HealthQuestion), IsNullable=false)]
      [System.Xml.Serialization.XmlArrayAttribute(Form= System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public PolicyHealthQuestion[] PolicyHealthQuestionsForSpouse
      {
         get
         {
            return this.policyHealthQuestionsForSpouseField;
         }
         set
         {
            this.policyHealthQuestionsForSpouseField = value;
         }
      }

      [System.Xml.Serialization.XmlArrayItemAttribute("HealthQuestion", typeof(HealthQuestion), IsNullable=false)]
      [System.Xml.Serialization.XmlArrayAttribute(Form= System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public PolicyHealthQuestion[] PolicyHealthQuestionsForDependents
      {
         get
         {
            return this.policyHealthQuestionsForDependentsField;
         }
         set
         {
            this.policyHealthQuestionsForDependentsField = value;
         }
      }

      public string Spouse
      {
         get
         {
            if (this.BenefitInfoForInsured != null)
            {
               if (this.BenefitInfoForInsured.ToList().Where(w => w.Spouse == "True").Count() > 0)
               {
                  return "True";
               }
            }
            if (this.BenefitInfoForSpouse != null) if (this.BenefitInfoForSpouse.ToList().Count() > 0) return "True";
            if (this.spouseField == "True") return "True";
            return "False";
         }
         set
         {
            this.spouseField = value;
         }
      }

      public string Dependents
      {
         get
         {
            if (this.BenefitInfoForInsured != null)
            {
               if (this.BenefitInfoForInsured.ToList().Where(w => w.Dependents == "True").Count() > 0)
               {
                  return "True";
               }
            }
            if (this.BenefitInfoForSpouse != null)
            {
               if (this.BenefitInfoForSpouse.ToList().Where(w => w.Dependents == "True").Count() > 0)
               {
                  return "True";
               }
            }
            if (this.dependentsField == "True") return "True";
            return "False";
         }
         set
         {
            this.dependentsField = value;
         }
      }
      public string Beneficiaries
      {
         get
         {
            return this.beneficiariesField;
         }
         set
         {
            this.beneficiariesField = value?.Replace('&', ' ');
         }
      }

      public string CancerIN
      {
         get
         {
            if (this.validate(this.BenefitInfoForInsured))
            {
               if (this.BenefitInfoForInsured.Any(b => b.ProductDesc?.ToLower()?.Contains("cancer") == true ||
                                                         b.ProductId.StartsWith("GACAN") == true ||
                                                         b.ProductId.StartsWith("GLMOS") == true ||
                                                         b.ProductId.StartsWith("GLMHS") == true ||
                                                         b.ProductId.StartsWith("GLMSE") == true ||
                                                         b.ProductId.StartsWith("GLGOS") == true ||
                                                         b.ProductId.StartsWith("GLGHS") == true ||
                                                         b.ProductId.StartsWith("GLGSE") == true ||
                                                         b.ProductId.StartsWith("GRSDI") == true ||
                                                         b.ProductId.StartsWith("M19CR") == true ||
                                                         b.ProductId.StartsWith("M19CN") == true ||
                                                         (b.ProductId.StartsWith("GTHHC") == true && b.ExtKey1 == "03") ||
                                                         (b.ProductId.StartsWith("UNHHC") == true && b.ExtKey1 == "03")))
               {
                  return "True";
               }
            }
            return "False";
         }
      }
      public string CancerSP
      {
         get
         {
            if (this.validate(this.BenefitInfoForSpouse))
            {
               if (this.BenefitInfoForSpouse.Any(b => b.ProductDesc?.ToLower()?.Contains("cancer") == true ||
                                                               b.ProductId.StartsWith("GACAN") == true ||
                                                               b.ProductId.StartsWith("GLMOS") == true ||
                                                               b.ProductId.StartsWith("GLMHS") == true ||
                                                               b.ProductId.StartsWith("GLMSE") == true ||
                                                               b.ProductId.StartsWith("GLGOS") == true ||
                                                               b.ProductId.StartsWith("GLGHS") == true ||
                                                               b.ProductId.StartsWith("GLGSE") == true ||
                                                               b.ProductId.StartsWith("GRSDI") == true ||
                                                               b.ProductId.StartsWith("M19CR") == true ||
                                                               b.ProductId.StartsWith("M19CN") == true ||
                                                               (b.ProductId.StartsWith("GTHHC") == true && b.ExtKey1 == "03") ||
                                                               (b.ProductId.StartsWith("UNHHC") == true && b.ExtKey1 == "03")))
               {
                  return "True";
               }
            }
            return "False";
         }
         set
         {
            this.cancerSPField = value;
         }
      }
      public string CancerDEP
      {
         get
         {
            if (this.BenefitInfoForInsured != null)
            {
               if (this.BenefitInfoForInsured.Any(b => b.ProductId.StartsWith("GRCNC") == true))
               {
                  return "True";
               }
            }
            return "False";
         }
      }
      public string HASIN
      {
         get
         {
            if (this.BenefitInfoForInsured != null)
            {
               if (this.BenefitInfoForInsured.Any(b => b.ProductId.StartsWith("GRHBB") == true
                                                   || b.ProductId.StartsWith("GRRHS") == true
                                                   || b.ProductId.StartsWith("GRHAS") == true
                                                   || b.ProductId.StartsWith("GAHAS") == true
                                                   || b.ProductId.StartsWith("UCHFA") == true
                  || b.ProductId.StartsWith("UCHFB") == true
                  || b.ProductId.StartsWith("UCHFC") == true
                  || b.ProductId.StartsWith("UCHFD") == true))
               {
                  return "True";
               }
               if (this.BenefitInfoForInsured.Any(b => b.ProductId.StartsWith("UCHFA") == true
                  || b.ProductId.StartsWith("UCHFB") == true
                  || b.ProductId.StartsWith("UCHFC") == true
                  || b.ProductId.StartsWith("UCHFD") == true))
               {
                  return "True";
               }
               if (this.BenefitInfoForInsured.Any(b => b.ProductId.StartsWith("UCHIA") == true
                  || b.ProductId.StartsWith("UCHIB") == true
                  || b.ProductId.StartsWith("UCHIC") == true
                  || b.ProductId.StartsWith("UCHID") == true))
               {
                  return "True";
               }
               if (this.BenefitInfoForInsured.Any(b => b.ProductId.StartsWith("UNCHS") == true))
               {
                  return "True";
               }
            }
            return "False";
         }
      }
      public string HASDEP
      {
         get
         {
            if (this.BenefitInfoForInsured != null)
            {
               if (this.BenefitInfoForInsured.Any(b => b.ProductId.StartsWith("GRHAC") == true))
               {
                  return "True";
               }
            }
            return "False";
         }
      }
      public string HASSP
      {
         get
         {
            if (this.BenefitInfoForSpouse != null)
            {
               if (this.BenefitInfoForSpouse.Any(b => (b.ProductId.StartsWith("GRHBB") == true
                                                   || b.ProductId.StartsWith("GRRHS") == true
                                                   || b.ProductId.StartsWith("GRHAS") == true
                                                   || b.ProductId.StartsWith("GAHAS") == true
                                                   || b.ProductId.StartsWith("UNHHC") == true)))
               {
                  return "True";
               }

               if (this.BenefitInfoForSpouse.Any(b => b.ProductId.StartsWith("UNCHS") == true))
               {
                  return "True";
               }
            }
            return "False";
         }
      }
      public string AccidentIN
      {
         get
         {
            if (this.BenefitInfoForInsured != null)
            {
               if (this.BenefitInfoForInsured.Any(b => b.ProductId.StartsWith("GRCAR") == true ||
                                                       b.ProductId.StartsWith("M19CA") == true ||
                                                       b.ProductId.StartsWith("UNCAB") == true ||
                                                       b.ProductId.StartsWith("G19CA") == true ||
                                                       b.ProductId.StartsWith("GTCAB") == true ||
                                                       b.ProductId.StartsWith("M20CA") == true ||
                                                       b.ProductId.StartsWith("G20CA") == true || 
                                                        b.ProductId.StartsWith("UICAR") == true))
               {
                  return "True";
               }
            }
            return "False";
         }
      }
      public string AccidentSP
      {
         get
         {
            if (this.BenefitInfoForSpouse != null)
            {
               if (this.BenefitInfoForSpouse.Any(b => b.ProductId.StartsWith("GRCAR") == true ||
                                                        b.ProductId.StartsWith("M19CA") == true ||
                                                        b.ProductId.StartsWith("UNCAB") == true ||
                                                        b.ProductId.StartsWith("G19CA") == true ||
                                                        b.ProductId.StartsWith("GTCAB") == true ||
                                                        b.ProductId.StartsWith("M20CA") == true ||
                                                        b.ProductId.StartsWith("G20CA") == true || 
                                                         b.ProductId.StartsWith("UICAR") == true))
               {
                  return "True";
               }
            }
            return "False";
         }
      }
      public string ICUIN
      {
         get
         {
            if (this.BenefitInfoForInsured != null)
            {
               if (this.BenefitInfoForInsured.Any(b => b.ProductId.StartsWith("GRICU") == true))
               {
                  return "True";
               }
            }
            return "False";
         }
      }
      public string ICUSP
      {
         get
         {
            if (this.BenefitInfoForSpouse != null)
            {
               if (this.BenefitInfoForSpouse.Any(b => b.ProductId.StartsWith("GRICU") == true))
               {
                  return "True";
               }
            }
            return "False";
         }
      }


      public string AnnualPremiumIN
      {
         get
         {
            return this.annualPremINField;
         }
         set
         {
            this.annualPremINField = value;
         }
      }

      public string AnnualPremiumSP
      {
         get
         {
            return this.annualPremSPField;
         }
         set
         {
            this.annualPremSPField = value;
         }
      }

      public string ModePremiumIN
      {
         get
         {
            return this.modePremINField;
         }
         set
         {
            this.modePremINField = value;
         }
      }

      public string ModePremiumSP
      {
         get
         {
            return this.modePremSPField;
         }
         set
         {
            this.modePremSPField = value;
         }
      }
      public string AppFeeIN
      {
         get
         {
            return this.appFeeINField;
         }
         set
         {
            this.appFeeINField = value;
         }
      }

      public string AppFeeSP
      {
         get
         {
            return this.appFeeSPField;
         }
         set
         {
            this.appFeeSPField = value;
         }
      }
      public string ROPFactorIN
      {
         get
         {
            return this.ropFactorINField;
         }
         set
         {
            this.ropFactorINField = value;
         }
      }
      public string ROPFactorSP
      {
         get
         {
            return this.ropFactorSPField;
         }
         set
         {
            this.ropFactorSPField = value;
         }
      }

      public string BaseAmountIN
      {
         get
         {
            return this.baseAmountINField;
         }
         set
         {
            this.baseAmountINField = value;
         }
      }

      public string BaseAmountSP
      {
         get
         {
            return this.baseAmountSPField;
         }
         set
         {
            this.baseAmountSPField = value;
         }
      }

      public PortalOutputPolicyReplacementForm PortalOutputPolicyReplacementForm
      {
         get
         {
            return this.portalOutputPolicyReplacementFormField;
         }
         set
         {
            this.portalOutputPolicyReplacementFormField = value;
         }
      }

      public PortalOutputPolicyAuthorization PortalOutputPolicyAuthorization
      {
         get
         {
            return this.portalOutputPolicyAuthorizationField;
         }
         set
         {
            this.portalOutputPolicyAuthorizationField = value;
         }
      }

      public SecurityQuestions[] SecurityQuestions
      {
         get
         {
            return this.securityQuestionsField;
         }
         set
         {
            this.securityQuestionsField = value;
         }
      }

      public PortalOutputPolicyDisclosure PortalOutputPolicyDisclosure
      {
         get
         {
            return this.portalOutputPolicyDisclosureField;
         }
         set
         {
            this.portalOutputPolicyDisclosureField = value;
         }
      }

      public string UWClass
      {
         get
         {
            return this.uwClassField;
         }
         set
         {
            this.uwClassField = value;
         }
      }

      public string Smoker
      {
         get
         {
            return this.smokerField;
         }
         set
         {
            this.smokerField = value;
         }
      }

      public string EighteenPlus
      {
         get
         {
            return this.eighteenPlusField;
         }
         set
         {
            this.eighteenPlusField = value;
         }
      }

      public string UwClassSpouse
      {
         get
         {
            return this.uwClassSpouseField;
         }
         set
         {
            this.uwClassSpouseField = value;
         }
      }

      public string EighteenPlusSpouse
      {
         get
         {
            return this.eighteenPlusSpouseField;
         }
         set
         {
            this.eighteenPlusSpouseField = value;
         }
      }

      public string SmokerSpouse
      {
         get
         {
            return this.smokerSpouseField;
         }
         set
         {
            this.smokerSpouseField = value;
         }
      }

      public string IncreaseBenefits
      {
         get
         {
            return increaseBenefitsField;
         }
         set
         {
            increaseBenefitsField = value;
         }
      }

      public string IncreaseBenefitPolicy
      {
         get
         {
            return increaseBenefitPolicyField;
         }
         set
         {
            increaseBenefitPolicyField = value;
         }
      }
      public string IncreaseBenefitAmount
      {
         get
         {
            return increaseBenefitAmountField;
         }
         set
         {
            increaseBenefitAmountField = value;
         }
      }

      public string IncreaseBenefitsSP
      {
         get
         {
            return increaseBenefitsSPField;
         }
         set
         {
            increaseBenefitsSPField = value;
         }
      }

      public string IncreaseBenefitPolicySP
      {
         get
         {
            return increaseBenefitPolicySPField;
         }
         set
         {
            increaseBenefitPolicySPField = value;
         }
      }
      public string IncreaseBenefitAmountSP
      {
         get
         {
            return increaseBenefitAmountSPField;
         }
         set
         {
            increaseBenefitAmountSPField = value;
         }
      }

      public bool validate(PortalOutputPolicyBenefitInfoBenefit[] items)
      {
         var valid = false;

         if (items != null)
         {
            foreach (var item in items)
            {
               if(item.ProductDesc == null)
               {
                  item.ProductDesc = string.Empty;
               }

               if(item.ProductId == null)
               {
                  item.ProductId = string.Empty;
               }
            }

            valid = true;
         }

         return valid;
      }
   }
}

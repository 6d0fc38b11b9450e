using System;

namespace MobileAgentPortal
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public class PortalOutputPolicyDisclosure {
    
        private string dateInsured;
    
        private string timeInsured;
    
        private string dateOwner;
    
        private string timeOwner;
    
        private string dateAgent;
    
        private string timeAgent;
    
        private string agent;
    
        private string commPercent;
    
        private string productType;

        private string productTypeSpouse;

        private string carrier;

        private string carrierSpouse;

        private string managingAgency;

        private string managingAgencySpouse;

        private string thirdParty;

        private string deliveryMethod;

        private string nameThirdParty;

        private string relationship;

        private string address;

        private string ownerBirthDate;

        private string agentSignatureBox;

        private string applicantSignatureBox;

        private string spouseSignatureBox;

        private string ownerSignatureBox;

        private string elect;

        private string name;

        private string nameSpouse;

        private string age;

        private string sex;

        private string agentPhone;

        private string premiumAtAge;

        private string premiumForPolicyYear;

        private string totalInitialPremiumMode;

        private string totalInitialPremium;

        private string cashValueAt5;

        private string cashValueAt10;

        private string cashValueAt20;

        private string cashValueAt65;

        private string indexRequested;

        private string noneIsRequired;

        private string indexRequestedAgent;

        private string noneIsRequiredAgent;

        public string NoneIsRequiredAgent
        {
            get
            {
                return this.noneIsRequiredAgent;
            }
            set
            {
                this.noneIsRequiredAgent = value;
            }
        }

        public string NoneIsRequired
        {
            get
            {
                return this.noneIsRequired;
            }
            set
            {
                this.noneIsRequired = value;
            }
        }

        public string IndexRequested
        {
            get
            {
                return this.indexRequested;
            }
            set
            {
                this.indexRequested = value;
            }
        }

        public string IndexRequestedAgent
        {
            get
            {
                return this.indexRequestedAgent;
            }
            set
            {
                this.indexRequestedAgent = value;
            }
        }



        private string existingCoverage1;

        private string supplementPays1;

        private string youPay1;

        private string existingCoverage1Spouse;

        private string supplementPays1Spouse;

        private string youPay1Spouse;

        private string existingCoverage2;

        private string supplementPays2;

        private string youPay2;

        private string existingCoverage2Spouse;

        private string supplementPays2Spouse;

        private string youPay2Spouse;

        private string existingCoverage3;

        private string supplementPays3;

        private string youPay3;

        private string existingCoverage3Spouse;

        private string supplementPays3Spouse;

        private string youPay3Spouse;

        private string existingCoverage4;

        private string supplementPays4;

        private string youPay4;

        private string existingCoverage4Spouse;

        private string supplementPays4Spouse;

        private string youPay4Spouse;

        private string dateInsuredSpouse;

        private string thirdPartySpouse;

        private string cashValueAt65Spouse;

        private string timeOwnerSpouse;

        private string cashValueAt5Spouse;

        private string relationshipSpouse;

        private string timeAgentSpouse;

        private string noneIsRequiredAgentSpouse;

        private string addressSpouse;

        private string deliveryMethodSpouse;

        private string premiumAtAgeSpouse;

        private string noneIsRequiredSpouse;

        private string commPercentSpouse;

        private string sexSpouse;

        private string indexRequestedAgentSpouse;

        private string agentSpouse;

        public string PremiumForPolicyYear {
            get {
                return this.premiumForPolicyYear;
            }
            set {
                this.premiumForPolicyYear = value;
            }
        }

        public string TotalInitialPremiumMode {
            get
            {
                return this.totalInitialPremiumMode;
            }
            set {
                this.totalInitialPremiumMode = value;
            }
        }

        public string TotalInitialPremium {
            get {
                return this.totalInitialPremium;
            }
            set {
                this.totalInitialPremium = value;
            }
        }

        public string CashValueAt5 {
            get {
                return this.cashValueAt5;
            }
            set {
                this.cashValueAt5 = value;
            }
        }

        public string CashValueAt10 {
            get {
                return this.cashValueAt10;
            }
            set {
                this.cashValueAt10 = value;
            }
        }

        public string CashValueAt20 {
            get {
                return this.cashValueAt20;
            }
            set {
                this.cashValueAt20 = value;
            }
        }

        public string CashValueAt65 {
            get {
                return this.cashValueAt65;
            }
            set {
                this.cashValueAt65 = value;
            }
        }

        public string DateInsuredSpouse {
            get {
                return this.dateInsuredSpouse;
            }
            set {
                this.dateInsuredSpouse = value;
            }
        }

        public string ThirdPartySpouse {
            get {
                return this.thirdPartySpouse;
            }
            set {
                this.thirdPartySpouse = value;
            }
        }

        public string CashValueAt65Spouse {
            get {
                return this.cashValueAt65Spouse;
            }
            set {
                this.cashValueAt65Spouse = value;
            }
        }

        public string TimeOwnerSpouse {
            get {
                return this.timeOwnerSpouse;
            }
            set {
                this.timeOwnerSpouse = value;
            }
        }

        public string CashValueAt5Spouse {
            get {
                return this.cashValueAt5Spouse;
            }
            set {
                this.cashValueAt5Spouse = value;
            }
        }

        public string RelationshipSpouse {
            get {
                return this.relationshipSpouse;
            }
            set {
                this.relationshipSpouse = value;
            }
        }

        public string TimeAgentSpouse {
            get {
                return this.timeAgentSpouse;
            }
            set {
                this.timeAgentSpouse = value;
            }
        }

        public string NoneIsRequiredAgentSpouse {
            get {
                return this.noneIsRequiredAgentSpouse;
            }
            set {
                this.noneIsRequiredAgentSpouse = value;
            }
        }

        public string AddressSpouse {
            get {
                return this.addressSpouse;
            }
            set {
                this.addressSpouse = value;
            }
        }

        public string DeliveryMethodSpouse {
            get {
                return this.deliveryMethodSpouse;
            }
            set {
                this.deliveryMethodSpouse = value;
            }
        }

        public string PremiumAtAgeSpouse {
            get {
                return this.premiumAtAgeSpouse;
            }
            set {
                this.premiumAtAgeSpouse = value;
            }
        }

        public string NoneIsRequiredSpouse {
            get {
                return this.noneIsRequiredSpouse;
            }
            set {
                this.noneIsRequiredSpouse = value;
            }
        }

        public string CommPercentSpouse {
            get {
                return this.commPercentSpouse;
            }
            set {
                this.commPercentSpouse = value;
            }
        }

        public string SexSpouse {
            get {
                return this.sexSpouse;
            }
            set {
                this.sexSpouse = value;
            }
        }

        public string IndexRequestedAgentSpouse {
            get {
                return this.indexRequestedAgentSpouse;
            }
            set {
                this.indexRequestedAgentSpouse = value;
            }
        }

        public string AgentSpouse {
            get {
                return this.agentSpouse;
            }
            set {
                this.agentSpouse = value;
            }
        }






        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DateInsured {
            get {
                return this.dateInsured;
            }
            set {
                this.dateInsured = value;
            }
        }

        public string TimeInsured {
            get {
                return this.timeInsured;
            }
            set {
                this.timeInsured = value;
            }
        }

        public string DateOwner {
            get {
                return this.dateOwner;
            }
            set {
                this.dateOwner = value;
            }
        }

        public string TimeOwner {
            get {
                return this.timeOwner;
            }
            set {
                this.timeOwner = value;
            }
        }

        public string DateAgent {
            get {
                return this.dateAgent;
            }
            set {
                this.dateAgent = value;
            }
        }

        public string TimeAgent {
            get {
                return this.timeAgent;
            }
            set {
                this.timeAgent = value;
            }
        }

        public string Agent {
            get {
                return this.agent;
            }
            set {
                this.agent = value;
            }
        }

        public string CommPercent {
            get {
                return this.commPercent;
            }
            set {
                this.commPercent = value;
            }
        }

        public string ProductType {
            get {
                return this.productType;
            }
            set {
                this.productType = value;
            }
        }

        public string ProductTypeSpouse {
            get {
                return this.productTypeSpouse;
            }
            set {
                this.productTypeSpouse = value;
            }
        }


        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }

        public string NameSpouse {
            get {
                return this.nameSpouse;
            }
            set {
                this.nameSpouse = value;
            }
        }

        public string Age {
            get {
                return this.age;
            }
            set {
                this.age = value;
            }
        }

        public string Sex {
            get {
                return this.sex;
            }
            set {
                this.sex = value;
            }
        }

        public string AgentPhone {
            get {
                return this.agentPhone;
            }
            set {
                this.agentPhone = value;
            }
        }

        public string PremiumAtAge {
            get {
                return this.premiumAtAge;
            }
            set {
                this.premiumAtAge = value;
            }
        }

        public string Carrier {
            get {
                return this.carrier;
            }
            set {
                this.carrier = value;
            }
        }

        public string CarrierSpouse {
            get {
                return this.carrierSpouse;
            }
            set {
                this.carrierSpouse = value;
            }
        }

        public string ManagingAgency {
            get {
                return this.managingAgency;
            }
            set {
                this.managingAgency = value;
            }
        }

        public string ManagingAgencySpouse {
            get {
                return this.managingAgencySpouse;
            }
            set {
                this.managingAgencySpouse = value;
            }
        }

        public string ThirdParty {
            get {
                return this.thirdParty;
            }
            set {
                this.thirdParty = value;
            }
        }

        public string DeliveryMethod {
            get {
                return this.deliveryMethod;
            }
            set {
                this.deliveryMethod = value;
            }
        }

        public string NameThirdParty {
            get {
                return this.nameThirdParty;
            }
            set {
                this.nameThirdParty = value;
            }
        }

        public string Elect {
            get {
                return this.elect;
            }
            set {
                this.elect = value;
            }
        }

        public string Relationship {
            get {
                return this.relationship;
            }
            set {
                this.relationship = value;
            }
        }

        public string Address {
            get {
                return this.address;
            }
            set {
                this.address = value;
            }
        }

        public string OwnerBirthDate {
            get {
                return this.ownerBirthDate;
            }
            set {
                this.ownerBirthDate = value;
            }
        }

        public string AgentSignatureBox {
            get {
                return this.agentSignatureBox;
            }
            set {
                this.agentSignatureBox = value;
            }
        }

        public string ApplicantSignatureBox {
            get {
                return this.applicantSignatureBox;
            }
            set {
                this.applicantSignatureBox = value;
            }
        }

        public string SpouseSignatureBox {
            get {
                return this.spouseSignatureBox;
            }
            set {
                this.spouseSignatureBox = value;
            }
        }

        public string OwnerSignatureBox {
            get {
                return this.ownerSignatureBox;
            }
            set {
                this.ownerSignatureBox = value;
            }
        }


        public string ExistingCoverage1 {
            get {
                return this.existingCoverage1;
            }
            set {
                this.existingCoverage1 = value;
            }
        }

        public string SupplementPays1 {
            get {
                return this.supplementPays1;
            }
            set {
                this.supplementPays1 = value;
            }
        }

        public string YouPay1 {
            get {
                return this.youPay1;
            }
            set {
                this.youPay1 = value;
            }
        }

        public string ExistingCoverage1Spouse {
            get {
                return this.existingCoverage1Spouse;
            }
            set {
                this.existingCoverage1Spouse = value;
            }
        }

        public string SupplementPays1Spouse {
            get {
                return this.supplementPays1Spouse;
            }
            set {
                this.supplementPays1Spouse = value;
            }
        }

        public string YouPay1Spouse {
            get {
                return this.youPay1Spouse;
            }
            set {
                this.youPay1Spouse = value;
            }
        }

        public string ExistingCoverage2 {
            get {
                return this.existingCoverage2;
            }
            set {
                this.existingCoverage2 = value;
            }
        }

        public string SupplementPays2 {
            get {
                return this.supplementPays2;
            }
            set {
                this.supplementPays2 = value;
            }
        }

        public string YouPay2 {
            get {
                return this.youPay2;
            }
            set {
                this.youPay2 = value;
            }
        }

        public string ExistingCoverage2Spouse {
            get {
                return this.existingCoverage2Spouse;
            }
            set {
                this.existingCoverage2Spouse = value;
            }
        }

        public string SupplementPays2Spouse {
            get {
                return this.supplementPays2Spouse;
            }
            set {
                this.supplementPays2Spouse = value;
            }
        }

        public string YouPay2Spouse {
            get {
                return this.youPay2Spouse;
            }
            set {
                this.youPay2Spouse = value;
            }
        }

        public string ExistingCoverage3 {
            get {
                return this.existingCoverage3;
            }
            set {
                this.existingCoverage3 = value;
            }
        }

        public string SupplementPays3 {
            get {
                return this.supplementPays3;
            }
            set {
                this.supplementPays3 = value;
            }
        }

        public string YouPay3 {
            get {
                return this.youPay3;
            }
            set {
                this.youPay3 = value;
            }
        }

        public string ExistingCoverage3Spouse {
            get {
                return this.existingCoverage3Spouse;
            }
            set {
                this.existingCoverage3Spouse = value;
            }
        }

        public string SupplementPays3Spouse {
            get {
                return this.supplementPays3Spouse;
            }
            set {
                this.supplementPays3Spouse = value;
            }
        }

        public string YouPay3Spouse {
            get {
                return this.youPay3Spouse;
            }
            set {
                this.youPay3Spouse = value;
            }
        }

        public string ExistingCoverage4 {
            get {
                return this.existingCoverage4;
            }
            set {
                this.existingCoverage4 = value;
            }
        }

        public string SupplementPays4 {
            get {
                return this.supplementPays4;
            }
            set {
                this.supplementPays4 = value;
            }
        }

        public string YouPay4 {
            get {
                return this.youPay4;
            }
            set {
                this.youPay4 = value;
            }
        }

        public string ExistingCoverage4Spouse {
            get {
                return this.existingCoverage4Spouse;
            }
            set {
                this.existingCoverage4Spouse = value;
            }
        }

        public string SupplementPays4Spouse {
            get {
                return this.supplementPays4Spouse;
            }
            set {
                this.supplementPays4Spouse = value;
            }
        }

        public string YouPay4Spouse {
            get {
                return this.youPay4Spouse;
            }
            set {
                this.youPay4Spouse = value;
            }
        }
    }
}

using System;

namespace MobileAgentPortal
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public class PortalOutputPolicyAuthorization {
    
        private string signedDate;
    
        private string agentCode;
    
        private string isReplacing;

        private string applicantSignatureBox;

        private string spouseSignatureBox;

        private string agentSignatureBox;

        private string ownerSignature;

        private string ownerSignatureBox;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IsReplacing {
            get {
                return this.isReplacing;
            }
            set {
                this.isReplacing = value;
            }
        }
    
        public string SignedDate {
            get {
                return this.signedDate;
            }
            set {
                this.signedDate = value;
            }
        }

        public string SignedDateShortFormat
        {
            get
            {
                try
                {
                    DateTime date;
                    if (DateTime.TryParse(signedDate, out date))
                    {
                        return date.ToString("MM/dd/yyyy");
                    }
                   
                }
                catch (Exception) {}
                return signedDate;
                
            }
        }
    
        public string AgentCode {
            get {
                return this.agentCode;
            }
            set {
                this.agentCode = value;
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




        public string OwnerSignature {
            get {
                return this.ownerSignature;
            }
            set {
                this.ownerSignature = value;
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
        public string NameOfInsurer_1 {get; set;}
        public string NameOfInsurer_2 { get; set; }
        public string NameOfInsurer_3 { get; set; }
        public string NameOfInsurer_4 { get; set; }
        public string NameOfInsurer_5 { get; set; }
        public string NameOfInsurer_6 { get; set; }
        public string NameOfInsurer_7 { get; set; }
        public string NameOfInsurer_8 { get; set; }


        public string PolicyType_1 { get; set; }
        public string PolicyType_2 { get; set; }
        public string PolicyType_3 { get; set; }
        public string PolicyType_4 { get; set; }
        public string PolicyType_5 { get; set; }
        public string PolicyType_6 { get; set; }
        public string PolicyType_7 { get; set; }
        public string PolicyType_8 { get; set; }

        public string NameOfSpouse_1 { get; set; }
        public string NameOfSpouse_2 { get; set; }
        public string NameOfSpouse_3 { get; set; }
        public string NameOfSpouse_4 { get; set; }
        public string NameOfSpouse_5 { get; set; }
        public string NameOfSpouse_6 { get; set; }
        public string NameOfSpouse_7 { get; set; }
        public string NameOfSpouse_8 { get; set; }

        public string PolicyTypeSpouse_1 { get; set; }
        public string PolicyTypeSpouse_2 { get; set; }
        public string PolicyTypeSpouse_3 { get; set; }
        public string PolicyTypeSpouse_4 { get; set; }
        public string PolicyTypeSpouse_5 { get; set; }
        public string PolicyTypeSpouse_6 { get; set; }
        public string PolicyTypeSpouse_7 { get; set; }
        public string PolicyTypeSpouse_8 { get; set; }

        public string ElectToDesignate { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MI { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string PhoneNumber { get; set; }


        private string _OutlineOfCoverage;
        public string OutlineOfCoverage 
        { 
            get
        {
            return this._OutlineOfCoverage;
        }
            set {
                if (value == "on" || value == "Y")
                {
                    _OutlineOfCoverage = "Y";
                }

                   
                    else
                    {
                        _OutlineOfCoverage = "N";
                    }
                    }
        }

        private string _DescInfoPolicies;
        public string DescInfoPolicies 
        { 
            get
        {
            return this._DescInfoPolicies;
        }
            set {
                if (value == "on" || value == "Y")
                {
                    _DescInfoPolicies = "Y";
                }

                   
                    else
                    {
                        _DescInfoPolicies = "N";
                    }
                }
        }

        private string _GuideToHealthInsur;
        public string GuideToHealthInsur 
        { 
            get
            {
                return this._GuideToHealthInsur;
            }
            set {
                if (value == "on" || value == "Y")
                {
                    _GuideToHealthInsur = "Y";
                }

                   
                    else
                    {
                        _GuideToHealthInsur = "N";
                    }
            } 
        }

        private string _NoticeRights;
        public string NoticeRights 
        {
            get
            {
                return this._NoticeRights;
            }
            set {
                if (value == "on" || value == "Y")
                {
                    _NoticeRights = "Y";
                }

                   
                    else
                    {
                        _NoticeRights = "N";
                    }
            }
        }
        public string ElectToDesignateSpouse
        {
            get;
            set;
        }

        public string FirstNameSpouse
        {
            get;
            set;
        }

        public string LastNameSpouse
        {
            get;
                set;
        }

        public string StreetSpouse
        {
            get;
                set;
        }

        public string CitySpouse
        {
            get;
                set;
        }

        public string StateSpouse
        {
            get;
                set;
        }

        public string ZipSpouse
        {
            get;
                set;
        }

        public string CommissionsSplit
        {
            get;
                set;
        }

        public string SecondAgentSignature
        {
            get;
                set;
        }

        public string SecondAgentSignatureTextBox
        {
            get;set;
        }
        public string SecondAgentName
        {
            get;
                set;
        }

        public string SecondAgentCode
        {
            get;
                set;
        }

        public string SecondAgentEmail
        {
            get;
                set;
        }

        public string SecondAgentLicenseNumber
        {
            get;
            set;
        }
    }
}

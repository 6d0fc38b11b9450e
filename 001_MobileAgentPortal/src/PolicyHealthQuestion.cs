namespace MobileAgentPortal {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class PolicyHealthQuestion {
        
        private string healthQuestionIdField;
        
        private string qIdField;
        
        private string responseField;
        
        private int cellNumberField;

        private string hq_pdfmappingField;

        private string pshq_pdfmappingField;

        private string control_typeField;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string QId {
            get {
                return this.qIdField;
            }
            set {
                this.qIdField = value;
            }
        }
        
        public string HealthQuestionId {
            get {
                return this.healthQuestionIdField;
            }
            set {
                this.healthQuestionIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Response {
            get {
                return this.responseField;
            }
            set {
                this.responseField = value;
            }
        }
        
        public int CellNumber {
            get {
                return this.cellNumberField;
            }
            set {
                this.cellNumberField = value;
            }
        }

        public string Hq_pdfmapping {
            get {
                return this.hq_pdfmappingField;
            }
            set {
                this.hq_pdfmappingField = value;
            }
        }

        public string Pshq_pdfmapping {
            get {
                return this.pshq_pdfmappingField;
            }
            set {
                this.pshq_pdfmappingField = value;
            }
        }

        public string Control_type {
            get {
                return this.control_typeField;
            }
            set {
                this.control_typeField = value;
            }
        }
    }
}

using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public class iOSAchievementValues {
    
    private iOSAchievementValuesAchievement[] achievementField;
    
    [System.Xml.Serialization.XmlElementAttribute("Achievement")]
    public iOSAchievementValuesAchievement[] Achievement {
        get {
            return this.achievementField;
        }
        set {
            this.achievementField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class iOSAchievementValuesAchievement {
    
    private string tField;
    
    private ushort vField;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string t {
        get {
            return this.tField;
        }
        set {
            this.tField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public ushort v {
        get {
            return this.vField;
        }
        set {
            this.vField = value;
        }
    }
}

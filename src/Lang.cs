using System.Collections;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads one language's strings from an XML resource into a name-to-text table.
/// </summary>
public class Lang
{
    Hashtable Strings;

    public Lang(string path, string language)
    {
        setLanguage(path, language);
    }

    public void setLanguage(string path, string language)
    {
        //Find the given language in the XML file
        TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        // With a null resolver, the parser fetches no external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(textAsset.text);

        Strings = new Hashtable();

        // Takes the first child of the root with this element name, such as <Russian>.
        XmlElement localizedLanguage = xmlDoc.DocumentElement[language];

        if (localizedLanguage != null)
        {
            /* Cycle through each child node, check the name, and parse the value */
            IEnumerator ienum = localizedLanguage.GetEnumerator();
            while (ienum.MoveNext())
            {
                XmlNode node = (XmlNode)ienum.Current;
                // Every child must be an element. A comment node makes this cast throw.
                XmlElement language_string = (XmlElement)node;
                // Hashtable.Add throws if a name appears twice within one language.
                Strings.Add(language_string.GetAttribute("name"), node.InnerText);
            }
        }
        else
        {
            /* We could not find the language specified, perhaps it was spelled incorrectly? */
            Debug.LogError("The specified language does not exist: " + language);
        }
    }

    /// <summary>
    /// A missing name logs an error and returns an empty string. If the language was not found,
    /// every lookup ends up here.
    /// </summary>
    public string getString(string name)
    {
        if (!Strings.ContainsKey(name))
        {
            Debug.LogError("The specified string does not exist: " + name);
            return string.Empty;
        }
        return (string)Strings[name];
    }
}

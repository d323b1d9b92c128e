/*
 * Answers, from an XML options file, whether designer items (images, schemas, tags, tag groups,
 * tag properties and user texts) should be offered for the template sets in use. Load parses the
 * file. Each query then looks up the item's node by path and reads its templates attribute, a list
 * of template set names separated by commas or semicolons. With no file loaded, or no node or
 * templates attribute for the item, the item is visible; otherwise it is visible only when a
 * listed name matches a used template set, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.DesignerUtilities
{
    public class TemplateOptionsProvider
    {
        /// <summary>
        /// Replaced by each Load; queries read it only after loaded has been set.
        /// </summary>
        private XmlDocument _optionsXml;
        private bool loaded = false;

        /// <summary>
        /// Returns false and leaves loaded unchanged when the file does not exist; a malformed file
        /// makes XmlDocument.Load throw to the caller.
        /// </summary>
        public bool Load(string fileName)
        {
            _optionsXml = new XmlDocument();
            if (File.Exists(fileName))
            {
                _optionsXml.Load(fileName);
                loaded = true;
            }

            return loaded;
        }

        /// <summary>
        /// Case-insensitive name match against the used sets; an empty list gives false.
        /// </summary>
        private bool isUsedTemplate(string name, List<TemplateSet> usedTemplates)
        {
            foreach (TemplateSet ts in usedTemplates)
            {
                if (ts.Name.ToLower() == name.ToLower())
                    return true;
            }

            return false;
        }

        private XmlNode getXmlNodeByNameAttr(XmlNodeList nodes, string name)
        {
            foreach (XmlNode node in nodes)
            {
                XmlNode nameAttr = node.SelectSingleNode("@name");
                if (nameAttr != null)
                {
                    string nodeName = nameAttr.InnerText.Trim();
                    if (nodeName.ToLower() == name.ToLower())
                        return node;
                }
            }

            return null;
        }

        private string[] getImageTemplates(string imageIdentifier)
        {
            return getTemplatesForNode("/TEMPLATE-OPTIONS/IMAGES/IMAGE", imageIdentifier);
        }

        private string[] getSchemaTemplates(string schemaName)
        {
            return getTemplatesForNode("/TEMPLATE-OPTIONS/SCHEMAS/SCHEMA", schemaName);
        }

        /// <summary>
        /// Returns null when no node matches or it has no templates attribute, which callers treat
        /// as visible. Entries are not trimmed here: "Basic, Expert" yields "Basic" and " Expert",
        /// so callers trim each one before comparing.
        /// </summary>
        private string[] getTemplatesForNode(string nodePath, string name)
        {
            XmlNode xn = getXmlNodeByNameAttr(_optionsXml.SelectNodes(nodePath), name);
            if (xn != null)
            {
                XmlNode templateAttr = xn.SelectSingleNode("@templates");
                if (templateAttr != null && templateAttr.InnerText != null)
                {
                    string templateNames = templateAttr.InnerText.Trim().Replace(',', ';');
                    return templateNames.Split(';');
                }
            }
            return null;
        }

        /// <summary>
        /// Any non-built-in set in use shows the slider whatever the options file says; otherwise
        /// the entry for image "slider1" decides.
        /// </summary>
        public bool getIsSliderVisible(List<TemplateSet> usedTemplates)
        {
            // View slider for custom template set
            if (isCustomTemplateSet(usedTemplates))
                return true;

            // View slider for Basic & Expert template sets
            return getIsImageVisible("slider1", usedTemplates);
        }

        /// <summary>
        /// True as soon as one set's ISObject.BuiltIn is false; an empty list gives false.
        /// </summary>
        public bool isCustomTemplateSet(List<TemplateSet> usedTemplates)
        {
            foreach (TemplateSet ts in usedTemplates)
            {
                if (!ts.ISObject.BuiltIn)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the image with an exact, case-sensitive name predicate, unlike the single-set
        /// overload, which goes through getXmlNodeByNameAttr and ignores case and surrounding
        /// spaces.
        /// </summary>
        public bool getIsImageVisible(string imageIdentifier, List<TemplateSet> usedTemplates)
        {
            if (!loaded)
                return true;

            // get allowed templates for the current image
            XmlNode templateNamesAttr = _optionsXml.SelectSingleNode(
                "/TEMPLATE-OPTIONS/IMAGES/IMAGE[@name='" + imageIdentifier + "']/@templates");
            if (templateNamesAttr != null)
            {
                // latest options
                string templateNames = templateNamesAttr.InnerText.Trim();
                // Example: "Basic,Expert; Custom" becomes "Basic", "Expert", " Custom"; each is
                // trimmed and checked against the used sets, so a used set named Custom makes the
                // image visible.
                string[] templateNamesArr = templateNames.Replace(',', ';').Split(';');

                foreach (string templateName in templateNamesArr)
                {
                    if (isUsedTemplate(templateName.Trim(), usedTemplates))
                    {
                        // image can be used
                        return true;
                    }
                }
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Compares the listed names against one template set name, ignoring case on both sides and
        /// trimming each listed name.
        /// </summary>
        public bool getIsImageVisible(string imageIdentifier, string templateSetName)
        {
            if (!loaded)
                return true;

            // get allowed templates for the current image
            string[] templateNamesArr = getImageTemplates(imageIdentifier);
            if (templateNamesArr != null)
            {
                foreach (string templateName in templateNamesArr)
                {
                    if (templateSetName.ToLower() == templateName.Trim().ToLower())
                    {
                        // image can be used
                        return true;
                    }
                }
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Applies the same rule as the single-set image check to SCHEMA entries.
        /// </summary>
        public bool getIsSchemaVisible(string schemaName, string templateSetName)
        {
            if (!loaded)
                return true;

            // get allowed templates for the current schema
            string[] templateNamesArr = getSchemaTemplates(schemaName);
            if (templateNamesArr != null)
            {
                foreach (string templateName in templateNamesArr)
                {
                    if (templateSetName.ToLower() == templateName.Trim().ToLower())
                    {
                        // schema can be used
                        return true;
                    }
                }
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// possibleValues stays null unless a POSSIBLEVALUES child whose template attribute names a
        /// used set is found; the first such child wins, and its trimmed text is returned.
        /// </summary>
        public bool getIsTagPropertyVisible(Tag tag, TagProperties tagProperties, List<TemplateSet> usedTemplates,
            out string possibleValues)
        {
            possibleValues = null;

            if (!loaded)
                return true;

            // find process template node for current tag
            XmlNode templateNamesAttr = _optionsXml.SelectSingleNode(
                "/TEMPLATE-OPTIONS/TAGPROPERTIES/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name
                + "']/PROPERTY[@name='" + tagProperties.Name + "']");
            // No PROPERTY node for this group, tag and property means no restriction and no value
            // list.
            if (templateNamesAttr == null)
                return true;

            XmlNode templates = templateNamesAttr.SelectSingleNode("@templates");
            if (templates != null)
            {
                // latest options
                string templateNames = templates.InnerText.Trim();
                string[] templateNamesArr = templateNames.Replace(',', ';').Split(';');

                foreach (string templateName in templateNamesArr)
                {
                    // Once any listed set is in use the property is visible, even when no
                    // POSSIBLEVALUES entry matches and possibleValues remains null.
                    if (isUsedTemplate(templateName.Trim(), usedTemplates))
                    {
                        // tag property can be used
                        XmlNodeList nl1 = templateNamesAttr.SelectNodes("POSSIBLEVALUES");
                        foreach (XmlNode n1 in nl1)
                        {
                            if (n1.Attributes["template"] != null)
                            {
                                string pref_template = n1.Attributes["template"].InnerText;
                                // The template attribute is compared untrimmed, unlike the entries
                                // of the templates list.
                                if (isUsedTemplate(pref_template, usedTemplates))
                                {
                                    possibleValues = n1.InnerText.Trim();
                                    break;
                                }
                            }
                        }

                        return true;
                    }
                }
                return false;
            }
            else
            {
                // old format of options file (build <= 2.5.3.18)
                XmlNodeList nl = templateNamesAttr.SelectNodes("POSSIBLEVALUES");
                // Without a templates attribute the property is visible; only the value list is
                // chosen, by the same first-matching-template rule.
                foreach (XmlNode n in nl)
                {
                    if (n.Attributes["template"] != null)
                    {
                        string pref_template = n.Attributes["template"].InnerText;
                        if (isUsedTemplate(pref_template, usedTemplates))
                        {
                            possibleValues = n.InnerText.Trim();
                            break;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Looks up the TAG by its group name and tag name; a tag without a templates attribute is
        /// visible.
        /// </summary>
        public bool getIsTagVisible(Tag tag, List<TemplateSet> usedTemplates)
        {
            if (!loaded)
                return true;

            // find process template node for current tag
            XmlNode templateNamesAttr = _optionsXml.SelectSingleNode(
                "/TEMPLATE-OPTIONS/TAGPROPERTIES/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name
                + "']/@templates");
            if (templateNamesAttr != null)
            {
                // latest options
                string templateNames = templateNamesAttr.InnerText.Trim();
                string[] templateNamesArr = templateNames.Replace(',', ';').Split(';');

                foreach (string templateName in templateNamesArr)
                {
                    if (isUsedTemplate(templateName.Trim(), usedTemplates))
                    {
                        // tag can be used
                        return true;
                    }
                }
                
                // None of the listed sets is in use, so the tag is hidden.
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Checks only the GROUP's own templates attribute and does not consult the tags inside the
        /// group.
        /// </summary>
        public bool getIsTagGroupVisible(TagGroups tagGroup, List<TemplateSet> usedTemplates)
        {
            if (!loaded)
                return true;

            // find process template node for current tag group
            XmlNode templateNamesAttr = _optionsXml.SelectSingleNode(
                "/TEMPLATE-OPTIONS/TAGPROPERTIES/GROUP[@name='" + tagGroup.Name + "']/@templates");
            if (templateNamesAttr != null)
            {
                // latest options
                string templateNames = templateNamesAttr.InnerText.Trim();
                string[] templateNamesArr = templateNames.Replace(',', ';').Split(';');
                
                foreach (string templateName in templateNamesArr)
                {
                    if (isUsedTemplate(templateName.Trim(), usedTemplates))
                    {
                        // taggroup can be used
                        return true;
                    }
                }
                
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// True once any Load call has found its file; every query answers true while this is
        /// false.
        /// </summary>
        public bool Loaded { get { return loaded; } }

        /// <summary>
        /// User texts are matched by their UniqueID attribute, not by a name attribute.
        /// </summary>
        public bool getIsUserTextVisible(UserText userText, List<TemplateSet> usedTemplates)
        {
            if (!loaded)
                return true;

            // find process template node for current user text (button)
            XmlNode templateNamesAttr = _optionsXml.SelectSingleNode(
                "/TEMPLATE-OPTIONS/TEXTS/USERTEXT[@UniqueID='" + userText.UniqueID + "']/@templates");
            if (templateNamesAttr != null)
            {
                // latest options
                string templateNames = templateNamesAttr.InnerText.Trim();
                string[] templateNamesArr = templateNames.Replace(',', ';').Split(';');

                foreach (string templateName in templateNamesArr)
                {
                    if (isUsedTemplate(templateName.Trim(), usedTemplates))
                    {
                        // button can be used
                        return true;
                    }
                }
                
                return false;
            }
            else
                return true;
        }
    }
}

/*
 * Lets scripts drive the tag designer: they can reload the tag list, refresh the current tag, open
 * tag group and text group forms through TagGroupFormHelper, and jump to a given item. DoAction
 * parses a text command, splits it on ';' into separate commands, and reads each as "key:value".
 * It routes "select" and "show" to SelectItem. SelectItem resolves the names through
 * InstanceInfo.LayoutModule and hands them to InstanceInfo.Instance.LoadTags. Refresh and
 * ActiveLanguageChanged do nothing while InstanceInfo.Instance is null.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
  /// <summary>
  /// Interface pro možnost volání ze scriptů
  /// </summary>
  public class MethodInvoker : ModuleMethodInvoker
  {
    /// <summary>
    /// Reloads the whole tag list, guarded because the designer instance may not exist yet.
    /// </summary>
    public void Refresh()
    {
      if (InstanceInfo.Instance != null)
      {
        InstanceInfo.Instance.LoadTags();
      }
    }

    /// <summary>
    /// Only the currently shown tag is refreshed, not the whole list.
    /// </summary>
    public void ActiveLanguageChanged(Language language)
    {
      if (InstanceInfo.Instance != null)
      {
        InstanceInfo.Instance.RefreshCurrentTag();
      }
    }

    public void ShowTagControlForm(string TagGroup, string Tag, string Caption)
    {
      // A null or empty Tag opens the group form without a preselected tag.
      if (String.IsNullOrEmpty(Tag))
        TagGroupFormHelper.ShowForm(TagGroup, Caption);
      else
        TagGroupFormHelper.ShowForm(TagGroup, Tag, Caption);
    }

    public void ShowTagControlForm(string TagGroup, string Tag, string Caption, string[] Tags, string[] TagLabels)
    {
      // Without a tag the Tags and TagLabels arrays are not passed on, so this behaves like the
      // shorter overload.
      if (String.IsNullOrEmpty(Tag))
        TagGroupFormHelper.ShowForm(TagGroup, Caption);
      else
        TagGroupFormHelper.ShowForm(TagGroup, Tag, Caption, Tags, TagLabels);
    }

    public void ShowTagControlFormWithTexts(string TagGroup, string Tag, string Caption, string TextGroup, string Description)
    {
      TagGroupFormHelper.ShowFormWithTexts(TagGroup, Tag, Caption, TextGroup, Description);
    }

    public void ShowTextGroupForm(string Caption, TextGroup TextGroup, string Description)
    {
      TagGroupFormHelper.ShowTextGroupForm(Caption, TextGroup, Description);
    }

    public void SelectItem(string groupName, string tagName, string tagPropertyName)
    {
      // doplním zbývající informace objektem
      TagGroups group = InstanceInfo.LayoutModule.GetTagGroupsByName(groupName);
      Quaretix.InShop.LayoutModule.Tag tag = InstanceInfo.LayoutModule.GetTag(tagName);
      Quaretix.InShop.LayoutModule.TagProperties tagProperty = null;
      // An empty property name leaves tagProperty null, so LoadTags gets only the group and tag
      // names.
      if (!String.IsNullOrEmpty(tagPropertyName))
        tagProperty = tag.TagProperties.FindByName(tagPropertyName);

      InstanceInfo.Instance.LoadTags(groupName, tagName, tagProperty);
    }

    /// <summary>
    /// Provede akci
    /// k-nazvu akce, v-1. argument akce. Syntaxe : k:v(,a2)(,an)
    /// </summary>
    /// <param name="action"></param>
    public void DoAction(string action)
    {
      // Lets pending window messages be processed before the command runs.
      System.Windows.Forms.Application.DoEvents();

      //string vždy obsahuje nějakou hodnotu
      if (action.Contains(";"))
      {
        try
        {
          // Each segment is handled by a recursive call, so "select:g/t;show:g2" becomes two
          // calls; an empty segment from a trailing ';' falls through to the default case.
          string[] actions = action.Split(';');
          foreach (string item in actions)
          {
            DoAction(item);
          }
        }
        finally { }
      }
      else
      {
        // Only the first two ':' parts are used: "a:b:c" gives key "a" and value "b".
        string[] actionexp = action.Split(':');

        string key = actionexp[0];
        string value = string.Empty;

        if (actionexp.Length > 1)
          value = actionexp[1];
        else
        {
          //změna v InLayoutu pro odrolování na položku
          if (actionexp[0].Contains("/"))
          {
            // Text without a colon but containing '/', such as "/grp/tag", is treated as a select
            // command whose value is the whole text.
            value = actionexp[0];

            key = "select";
          }
        }

        // Matching ignores case; unknown keys are ignored.
        switch (key.ToLower())
        {
          case "select":
          case "show":
            {
              //odřízne lomítko znázorňující akci
              if (value.StartsWith("/"))
                value = value.Substring(1);
              // Trace: "select:/grp/tag,prop" gives value "grp/tag,prop" after the leading slash
              // is cut, then ["grp","tag","prop"]. Parts beyond the third are ignored, and missing
              // parts stay empty.
              string[] values = value.Split(new char[] { ',', '/' });
              string group = string.Empty;
              string tag = string.Empty;
              string tagproperty = string.Empty;
              if (values.Length > 0)
                group = values[0];
              if (values.Length > 1)
                tag = values[1];
              if (values.Length > 2)
                tagproperty = values[2];

              //zobraz patřičny tag
              SelectItem(group, tag, tagproperty);
            }
            break;
          default:
            break;
        }
      }
    }

  }
}

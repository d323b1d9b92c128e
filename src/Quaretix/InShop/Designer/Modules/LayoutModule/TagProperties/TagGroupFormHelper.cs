/*
 * Builds and shows modal dialogs for editing the values of a tag group, optionally narrowed to one
 * tag, and the user texts of a text group. Each public method makes an 800×600 form through
 * createForm, which may add a description label docked at the top. It then adds a TagGroupControl
 * from createTagGroupControl and/or a TextGroupControl and blocks in ShowDialog; the using block
 * disposes the form once it closes. Nothing is read back from the controls afterwards, because the
 * tag control has AutoSave set and the text control saves by itself.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    /// <summary>
    /// Opens a dialog with the tag values of one tag group (optionally one tag, with a switch to
    /// related tags) and/or the texts of a text group; values are saved as they are changed.
    /// </summary>
    static class TagGroupFormHelper
    {
        public static void ShowForm(string tagGroup, string caption)
        {
            using (Form form = createForm(caption, null))
            {
                form.Controls.Add(createTagGroupControl(tagGroup, null, null, null));
                form.ShowDialog();
            }
        }

        public static void ShowForm(string tagGroup, string tag, string caption)
        {
            // Same dialog as the five-argument overload, without the switch of related tags.
            ShowForm(tagGroup, tag, caption, null, null);
        }

        public static void ShowForm(string tagGroup, string tag, string caption, string[] tags, string[] tagLabels)
        {
            using (Form form = createForm(caption, null))
            {
                form.Controls.Add(createTagGroupControl(tagGroup, tag, tags, tagLabels));
                form.ShowDialog();
            }
        }

        public static void ShowFormWithTexts(string tagGroup, string tag, string caption, string textGroup, string description)
        {
            using (Form form = createForm(caption, description))
            {
                // Tag values go in the upper panel and the text group in the lower one.
                SplitContainer split = new SplitContainer();
                split.Dock = DockStyle.Fill;
                split.Orientation = Orientation.Horizontal;
                split.Panel1.Controls.Add(createTagGroupControl(tagGroup, tag, null, null));
                // This constructor reads the text group by its external ID at once.
                TextGroupControl texts = new TextGroupControl(textGroup);
                texts.Dock = DockStyle.Fill;
                split.Panel2.Controls.Add(texts);
                form.Controls.Add(split);
                // BringToFront moves the fill-docked split to the front of the z-order, so it is
                // docked after the description label and takes only the space the label leaves.
                split.BringToFront();
                form.ShowDialog();
            }
        }

        public static void ShowTextGroupForm(string caption, TextGroup textGroup, string description)
        {
            using (Form form = createForm(caption, description))
            {
                // With a null ID the given group is used as is; a later Reload would load the same
                // object again rather than read it anew.
                TextGroupControl texts = new TextGroupControl(null, textGroup);
                texts.Dock = DockStyle.Fill;
                form.Controls.Add(texts);
                texts.BringToFront();
                form.ShowDialog();
            }
        }

        private static Form createForm(string caption, string description)
        {
            Form form = new Form();
            form.Text = caption;
            form.Size = new Size(800, 600);
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowInTaskbar = false;
            form.MinimizeBox = false;
            // Without a description no label is added, so the content fills the whole client area.
            if (!string.IsNullOrEmpty(description))
            {
                Label label = new Label();
                label.Text = description;
                label.Dock = DockStyle.Top;
                label.AutoSize = false;
                label.Height = 40;
                form.Controls.Add(label);
            }
            return form;
        }

        private static TagGroupControl createTagGroupControl(string tagGroup, string tag, string[] tags, string[] tagLabels)
        {
            TagGroupControl control = new TagGroupControl();
            control.Infrastructure = InstanceInfo.Infrastructure;
            control.TagGroupID = tagGroup;
            // AutoSave makes the control store each change itself, since no caller reads values
            // back after the dialog.
            control.AutoSave = true;
            control.Dock = DockStyle.Fill;
            control.LoadTags();
            // The view is narrowed only when a tag is given: HideTags, then SelectTag, show that
            // single tag. tags and tagLabels are ignored when tag is empty.
            if (!string.IsNullOrEmpty(tag))
            {
                if (tags != null)
                {
                    for (int i = 0; i < tags.Length; i++)
                    {
                        // Labels pair with tags by index, and a missing or shorter tagLabels falls
                        // back to the tag's name: tags {"A","B"} with labels {"First"} give the
                        // buttons "First" and "B". Each button's Tag carries the tag name for
                        // btnTagSelect_Click.
                        ToolStripButton button = new ToolStripButton(tagLabels != null && i < tagLabels.Length ? tagLabels[i] : tags[i]);
                        button.Tag = tags[i];
                        button.Click += control.btnTagSelect_Click;
                        control.TagSwitch.Items.Add(button);
                    }
                    control.TagSwitch.Visible = true;
                }
                control.HideTags();
                control.SelectTag(tag);
            }
            return control;
        }
    }
}

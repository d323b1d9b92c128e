/*
 * A text box that places a companion label beside, above or below itself in the same parent,
 * offers an optional clear button inside its right edge, and paints gray watermark text while
 * empty and unfocused. The label is moved into this control's parent in OnParentChanged, and
 * almost every move, resize, layout, scale or label change calls UpdateLabelPosition to recompute
 * the label's coordinates in the parent's space. Text changes drive both the clear button's state
 * and WaterMark_Toggle, which switches user painting on or off. The file also holds a button that
 * cannot take focus, a color with a name and a change event, and a list that finds colors by
 * value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Quaretix.InShop.Designer.GUI.Components
{
  public class AVLabeledEdit : TextBox
  {
    /// <summary>
    /// Used to send EM_SETMARGINS directly to the native edit control.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

    /// <summary>
    /// A sibling of this text box, hosted by the same parent rather than inside it, so its position
    /// is computed from this control's Left and Top.
    /// </summary>
    private Label label;
    /// <summary>
    /// A child of the text box, anchored to its right edge; it is shown only when
    /// ClearButtonVisible is on and Text is non-empty.
    /// </summary>
    private Button clearButton;
    private string labelText;
    private Font labelFont;
    /// <summary>
    /// Pixels between the label and the box; the Left placement raises values of 3 or less to 8 and
    /// keeps the new value.
    /// </summary>
    private int labelSpacing = 3;
    private LabelPosition labelPosition = LabelPosition.Above;
    /// <summary>
    /// True while UserPaint is on and OnPaint draws the watermark or the text itself.
    /// </summary>
    private bool waterMarkTextEnabled = false;
    string _emptyText = string.Empty;
    bool _clearButtonVisible = false;
    bool _clearOnBack = false;
    /// <summary>
    /// A copy of the font, taken when the watermark turns on or the font changes during it, and
    /// restored when the watermark turns off.
    /// </summary>
    private Font oldFont = null;
    private EventHandler onCleared;
    private EventHandler onEmptyTextChanged;
    private Color _waterMarkColor = Color.Gray;


    /// <summary>
    /// Each add or remove reads the delegate, builds a new one and swaps it in with
    /// CompareExchange, retrying if another thread replaced it in between, so concurrent
    /// subscriptions lose no handlers.
    /// </summary>
    public event EventHandler Cleared
    {
      add
      {
        EventHandler current = onCleared;
        EventHandler save;
        do
        {
          save = current;
          EventHandler newEH = (EventHandler)Delegate.Combine(save, value);
          current = System.Threading.Interlocked.CompareExchange(ref onCleared, newEH, save);
        } while (current != save);

      }
      remove
      {
        EventHandler current = onCleared;
        EventHandler save;
        do
        {
          save = current;
          EventHandler newEH = (EventHandler)Delegate.Remove(save, value);
          current = System.Threading.Interlocked.CompareExchange(ref onCleared, newEH, save);
        } while (current != save);

      }
    }

    /// <summary>
    /// Uses the same lock-free pattern as Cleared; the control subscribes itself in JoinEvents, so
    /// a new EmptyText re-evaluates the watermark.
    /// </summary>
    public event EventHandler EmptyTextChanged
    {
      add
      {
        EventHandler current = onEmptyTextChanged;
        EventHandler save;
        do
        {
          save = current;
          EventHandler newEH = (EventHandler)Delegate.Combine(save, value);
          current = System.Threading.Interlocked.CompareExchange(ref onEmptyTextChanged, newEH, save);
        } while (current != save);

      }
      remove
      {
        EventHandler current = onEmptyTextChanged;
        EventHandler save;
        do
        {
          save = current;
          EventHandler newEH = (EventHandler)Delegate.Remove(save, value);
          current = System.Threading.Interlocked.CompareExchange(ref onEmptyTextChanged, newEH, save);
        } while (current != save);
      }
    }


    public Font LabelFont
    {
      get { return labelFont; }
      // The label auto-sizes, so a new font changes its size and it must be repositioned.
      set
      {
        labelFont = value;
        label.Font = labelFont;
        UpdateLabelPosition();
      }
    }

    public Label Label
    {
      get { return label; }
    }

    public bool ClearButtonVisible
    {
      get { return _clearButtonVisible; }
      set
      {
        _clearButtonVisible = value;
        // The button appears only when there is text to clear; OnTextChanged keeps this in step
        // afterward.
        clearButton.Visible = value && !string.IsNullOrEmpty(this.Text);
        const int EM_SETMARGINS = 0xd3;
        const int EC_RIGHTMARGIN = 2;
        // EM_SETMARGINS takes the right margin in the high word of lParam and reserves room so
        // typed text does not run under the button; for example, an 18-pixel button gives (18 + 2)
        // << 16, a 20-pixel margin. Reading Handle creates the native window if it does not exist
        // yet.
        if (value) 
          SendMessage(Handle, EM_SETMARGINS, (IntPtr)EC_RIGHTMARGIN, (IntPtr)((clearButton.Width + 2) << 16));
        else
          SendMessage(Handle, EM_SETMARGINS, (IntPtr)EC_RIGHTMARGIN, (IntPtr)0);
      }
    }

    public bool ClearOnBack
    {
      get { return _clearOnBack; }
      set { _clearOnBack = value; }
    }

    public string EmptyText
    {
      get { return _emptyText; }
      set
      {
        // The event fires only on a real change, so assigning the same text twice raises it once.
        if (_emptyText != value)
        {
          _emptyText = value;
          if (onEmptyTextChanged != null)
            onEmptyTextChanged(this, System.EventArgs.Empty);
        }
      }
    }

    public int LabelSpacing
    {
      get { return labelSpacing; }
      set
      {
        if (labelSpacing == value) return;
        labelSpacing = value;
        UpdateLabelPosition();
      }
    }

    public LabelPosition LabelPosition
    {
      get { return labelPosition; }
      set
      {
        if (labelPosition == value) return;
        labelPosition = value;
        UpdateLabelPosition();
      }
    }

    public string LabelText
    {
      get { return labelText; }
      set
      {
        // This compares against the current field, which may hold null after an earlier assignment.
        if (string.Compare(labelText, value) != 0)
        {
          labelText = value;
          label.Text = labelText;
          UpdateLabelPosition();
        }
      }
    }


    public AVLabeledEdit()
    {
      // The label shows the control's runtime type name until LabelText is set.
      labelText = GetType().Name;
      labelFont = new Font(Font, FontStyle.Regular);

      label = new Label();
      label.TextChanged += new EventHandler(label_TextChanged);
      label.BackColor = Color.Transparent;
      label.AutoSize = true;
      label.Text = labelText;
      label.Font = labelFont;
      // Parent is still null here, so UpdateLabelPosition returns at once; the label is placed
      // later from OnParentChanged.
      UpdateLabelPosition();

      AcceptsReturn = true;
      AcceptsTab = true;

      // Two pixels smaller than the text box height and one pixel from the top, so it fits inside
      // the border.
      clearButton = new PKHoverButton();
      clearButton.Width = this.Height - 2;
      clearButton.Height = this.Height - 2;

      clearButton.Image = Properties.Resources.close_black_8x8;
      clearButton.Text = string.Empty;
      clearButton.Click += new EventHandler(clearButton_Click);
      clearButton.Parent = this;
      clearButton.Left = this.Right - clearButton.Width - 1;
      clearButton.Anchor = AnchorStyles.Right;
      clearButton.Top = 1;
      // Hidden until ClearButtonVisible is set and text exists.
      clearButton.Visible = false;
      clearButton.FlatAppearance.BorderSize = 0;

      // Matching the back and border colors to the text box makes the flat button blend in;
      // OnBackColorChanged keeps them matched.
      clearButton.BackColor = this.BackColor;
      clearButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      clearButton.FlatAppearance.BorderColor = this.BackColor;
      clearButton.Cursor = Cursors.Default;
      JoinEvents(true);
    }



    protected override void OnCreateControl()
    {
      base.OnCreateControl();
      // Sets the first watermark state once the control exists, since no text or focus event may
      // have fired yet.
      WaterMark_Toggle(null, null);
    }

    private void clearButton_Click(object sender, EventArgs e)
    {
      // Clearing Text runs OnTextChanged, which already disables and hides the button; Cleared is
      // then raised with the click's event args.
      this.Text = String.Empty;
      clearButton.Enabled = false;
      if (onCleared != null)
        onCleared(this, e);
    }

    /// <summary>
    /// Widens a tool strip combo box to fit its widest item and never narrows it below its current
    /// width. Every item must be a string, because the loop casts each one. Example: width 100,
    /// items measuring 120 and 80, more items than MaxDropDownItems and a 17-pixel scroll bar give
    /// max(100, 137, 97) = 137 for both Width and DropDownWidth.
    /// </summary>
    public static void SetWidthOfComboBox(ToolStripComboBox cmb)
    {
      using (Graphics g = cmb.Owner.CreateGraphics())
      {
        SizeF size;
        double maxSize = cmb.Width;
        // The scroll bar width is added only when the drop-down will need a scroll bar.
        int vertScrollBarWidth =
          (cmb.Items.Count > cmb.MaxDropDownItems)
          ? SystemInformation.VerticalScrollBarWidth : 0;

        foreach (string s in cmb.Items)
        {
          size = g.MeasureString(s, cmb.Font);
          if (size.Width + vertScrollBarWidth > maxSize)
            maxSize = size.Width + vertScrollBarWidth;
        }
        cmb.AutoSize = false;
        cmb.Width = (int)maxSize;
        cmb.DropDownWidth = (int)maxSize;
      }
    }

    /// <summary>
    /// Coordinates are in the parent's space because the label is a sibling. Nothing happens before
    /// the control has a parent or after the label is disposed.
    /// </summary>
    public void UpdateLabelPosition()
    {
      if (Parent == null || label == null) return;

      using (Graphics g = CreateGraphics())
      {
        // These are factors relative to 96 DPI; only the Left case uses them, and it sets both to
        // 1.0 first.
        double dpiAdjustedX = g.DpiX / 96.0f;
        double dpiAdjustedY = g.DpiY / 96.0f;

        switch (labelPosition)
        {
          case LabelPosition.Above:
            label.Left = Left;
            // The label's bottom sits labelSpacing above the box; for example, Top 50, a text
            // height of 13.5 and spacing 3 give (int)33.5 = 33.
            label.Top = (int)(Top - g.MeasureString(labelText, label.Font).Height - labelSpacing);
            break;
          case LabelPosition.Left:
            // Example: Left 100, label width 40 and spacing 3, which becomes 8, give label.Left =
            // 52; the label is centered vertically and shifted one pixel down.
            if (labelSpacing <= 3)
              labelSpacing = 8;
            dpiAdjustedX = 1.0;
            dpiAdjustedY = 1.0;
            label.Left = (int)Math.Round((Left - label.Width - labelSpacing) / dpiAdjustedX);
            label.Top = (int)Math.Round((Top + ((Height - label.Height) / 2 + 1)) / dpiAdjustedY);
            break;
          case LabelPosition.Right:
            label.Left = (Left + Width + labelSpacing);
            // Centered vertically but one pixel higher, using integer division on the height
            // difference.
            label.Top = (Top + ((Height - label.Height) / 2 - 1));
            break;
          case LabelPosition.Under:
            label.Left = Left;
            // The label's top sits labelSpacing below the box's bottom edge.
            label.Top = Top + Height + labelSpacing;
            break;
        }
      }
    }

    
    /// <summary>
    /// Handlers are wired only for a true argument: text, focus loss, entry and EmptyText changes
    /// re-run WaterMark_Toggle, and font changes refresh the saved font.
    /// </summary>
    private void JoinEvents(bool join)
    {
      if (join)
      {
        this.TextChanged += new EventHandler(WaterMark_Toggle);
        this.LostFocus += new EventHandler(WaterMark_Toggle);
        this.Enter += new EventHandler(WaterMark_Toggle);
        this.FontChanged += new EventHandler(WaterMark_FontChanged);
        this.EmptyTextChanged += new EventHandler(WaterMark_Toggle);
      }
    }


    private void WaterMark_Toggle(object sender, EventArgs args)
    {
      // The watermark needs no text, a non-empty EmptyText and no focus; any other state turns it
      // off.
      if (this.Text.Length <= 0 && !string.IsNullOrEmpty(_emptyText) && !this.Focused)
        EnableWaterMark();
      else
        DisableWaterMark();
    }

    private void EnableWaterMark()
    {
      // Calls made while the watermark is already on do nothing, so the font is saved once each
      // time it switches on.
      if (!waterMarkTextEnabled)
      {
        //Save old Font for later use
        oldFont = new Font(Font.FontFamily, Font.Size, Font.Style, Font.Unit);

        //Enable the OnPaint method of the base class
        SetStyle(ControlStyles.UserPaint, true);

        //The OnPaint handler is working now
        waterMarkTextEnabled = true;
        // Forces a repaint so OnPaint draws the watermark at once.
        Invalidate();
      }
    }

    private void DisableWaterMark()
    {
      // OnPaint handler is disabled
      if (waterMarkTextEnabled)
      {
        waterMarkTextEnabled = false;
        // Turning UserPaint off hands drawing back to the native edit control.
        SetStyle(ControlStyles.UserPaint, false);

        //reset the old font
        if (oldFont != null)
          Font = new Font(oldFont.FontFamily, oldFont.Size, oldFont.Style, oldFont.Unit);
      }
    }

    /// <summary>
    /// Keeps the saved copy current when the font changes while the watermark shows, so turning it
    /// off restores the new font.
    /// </summary>
    private void WaterMark_FontChanged(object sender, EventArgs args)
    {
      if (waterMarkTextEnabled)
      {
        //Save old Font for later use
        oldFont = new Font(Font.FontFamily, Font.Size, Font.Style, Font.Unit);
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // This runs only while UserPaint is on; it repeats WaterMark_Toggle's test because text or
      // focus may have changed since.
      if (string.IsNullOrEmpty(this.Text) && !string.IsNullOrEmpty(_emptyText) && !this.Focused)
      {
        //draw WaterMark
        e.Graphics.DrawString(_emptyText
            ,Font,SystemBrushes.GrayText
            ,e.ClipRectangle.X + 2, e.ClipRectangle.Y + 2);

      }
      else
      {
        // When user painting is on but the watermark test fails, the text is drawn in ForeColor;
        // the brush is disposed in finally even if drawing throws.
        Brush brush = new SolidBrush(this.ForeColor);
        try
        {
          e.Graphics.DrawString(this.Text
             , Font, brush
             , e.ClipRectangle.X + 2, e.ClipRectangle.Y + 2);
        }
        finally
        {
          if (brush != null)
            brush.Dispose();
        }

      }

      base.OnPaint(e);
    }

    protected override void OnMove(EventArgs e)
    {
      base.OnMove(e);
      UpdateLabelPosition();

    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      UpdateLabelPosition();
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
      // The label is scaled by the same factor as this control before being repositioned.
      if (label != null)
        label.Scale(factor);
      UpdateLabelPosition();
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);
      UpdateLabelPosition();
    }

    protected override void InitLayout()
    {
      base.InitLayout();
      UpdateLabelPosition();
    }

    protected override void Dispose(bool disposing)
    {
      // Both fields are set to null after disposal, so the null checks in the other overrides skip
      // them afterward.
      if (label != null && disposing)
      {
        label.Dispose();
        label = null;
      }
      if (clearButton != null && disposing)
      {
        clearButton.Dispose();
        clearButton = null;
      }
      base.Dispose(disposing);
    }

    protected override void OnTextChanged(EventArgs e)
    {
      if (clearButton != null)
      {
        // This runs before base.OnTextChanged, so TextChanged subscribers, including
        // WaterMark_Toggle, already see the updated button.
        clearButton.Enabled = !string.IsNullOrEmpty(Text);
        clearButton.Visible = _clearButtonVisible && !string.IsNullOrEmpty(Text);
      }
      base.OnTextChanged(e);
    }

    protected override void OnBackColorChanged(EventArgs e)
    {
      if (clearButton != null)
      {
        clearButton.BackColor = this.BackColor;
        clearButton.FlatAppearance.BorderColor = this.BackColor;
      }
      base.OnBackColorChanged(e);
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);
      // With ClearOnBack set, Backspace empties the whole text and raises Cleared with the key
      // press args; nothing happens when the text is already empty.
      if (_clearOnBack && e.KeyChar == '\b')
        if (!string.IsNullOrEmpty(this.Text))
        {
          this.Text = string.Empty;
          if (onCleared != null)
            onCleared(this, e);
        }
    }



    private void label_TextChanged(object sender, EventArgs e)
    {
      UpdateLabelPosition();
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      // The label mirrors Enabled, so it grays out with the box.
      if (label != null) label.Enabled = this.Enabled;
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);
      // Moves the label into the new parent so it is drawn beside the box; from here on,
      // positioning can succeed.
      if (label != null)
        label.Parent = this.Parent;
      UpdateLabelPosition();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      UpdateLabelPosition();
    }

    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged(e);
      UpdateLabelPosition();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      // Outside design mode, the label follows this control's visibility and goes to the back of
      // the parent's z-order.
      if (!DesignMode && label != null)
      {
        label.Visible = this.Visible;
        label.SendToBack();
      }
    }
  }

  /// <summary>
  /// A button that cannot receive focus, used for the clear button.
  /// </summary>
  public class PKHoverButton : Button
  {
    public PKHoverButton()
    {
      SetStyle(ControlStyles.Selectable, false);
    }
  }

  /// <summary>
  /// Holds a color with a name and arbitrary extra data; the protected Value setter raises OnChange
  /// only when the color actually differs.
  /// </summary>
  public class NamedColor
  {
    private Color _value;
    public Color Value
    {
      get { return _value; }
      protected set
      {
        if (_value != value)
        {
          _value = value; 
          if (onChange != null)
            onChange(this, System.EventArgs.Empty);
        }
      }
    }

    private EventHandler onChange;
    /// <summary>
    /// Uses the same lock-free add and remove pattern as the text box events.
    /// </summary>
    public event EventHandler OnChange
    {
      add
      {
        EventHandler current = onChange;
        EventHandler save;
        do
        {
          save = current;
          EventHandler newEH = (EventHandler)Delegate.Combine(save, value);
          current = System.Threading.Interlocked.CompareExchange(ref onChange, newEH, save);
        } while (current != save);

      }
      remove
      {
        EventHandler current = onChange;
        EventHandler save;
        do
        {
          save = current;
          EventHandler newEH = (EventHandler)Delegate.Remove(save, value);
          current = System.Threading.Interlocked.CompareExchange(ref onChange, newEH, save);
        } while (current != save);

      }
    }

    private string _customName;
    public virtual string CustomName
    {
      get
      {
        return _customName;
      }
      protected set
      {
        _customName = value;
      }
    }

    protected object _customData;
    public object CustomData
    {
      get { return _customData; }
      set { _customData = value; }
    }

    public NamedColor(string name, Color value)
    {
      // Set in the constructor before anyone can subscribe, so no OnChange fires here.
      this.Value = value;
      this.CustomName = name;
    }

    public NamedColor(NamedColor source)
    {
      this.Value = source.Value;
      // CustomData is assigned by reference, so the copy and the source share the same object.
      this.CustomData = source.CustomData;
      this.CustomName = source.CustomName;
    }

    /// <summary>
    /// A public route to the protected setter; it raises OnChange only for a different color.
    /// </summary>
    public virtual void SetColorValue(Color color)
    {
      this.Value = color;
    }
  }

  public class NamedColorList : System.Collections.Generic.List<NamedColor>
  {
    /// <summary>
    /// Returns the first index whose color equals the argument, or -1. Color.Equals also compares
    /// name and known-color state, so a named color does not match the same ARGB value made with
    /// FromArgb.
    /// </summary>
    public int IndexOf(Color color)
    {
      for (int i = 0; i < this.Count; i++)
        if (this[i].Value.Equals(color))
          return i;
      return -1;
    }
  }
}

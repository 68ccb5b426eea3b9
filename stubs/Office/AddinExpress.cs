// Stand-in for Add-in Express (namespace AddinExpress.MSO), which cannot run here: the add-in
// module that a host creates and hands its application, the ribbon tab, groups and buttons with
// their properties and OnClick, and the application event components; only the members that the
// add-in uses, plus what the stand-in host (stubs/OfficeHost) needs to show and click the buttons.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    [Flags]
    public enum ADXRibbons
    {
        adxrbWord = 1,
        adxrbExcel = 2,
        adxrbPowerPoint = 4
    }

    [Flags]
    public enum ADXOfficeHostApp
    {
        ohaWord = 1,
        ohaExcel = 2,
        ohaPowerPoint = 4
    }

    public enum ADXRibbonXControlSize
    {
        adxcsRegular = 0,
        adxcsBig = 1
    }

    public interface IRibbonControl
    {
        string Id { get; }
    }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);

    public delegate void ADXHostWindow_EventHandler(object sender, object hostObj, object window);

    /// <summary>
    /// The add-in module; the host creates it and sets HostApplication to its application.
    /// </summary>
    public class ADXAddinModule : Component
    {
        public ADXAddinModule()
        {
            CurrentInstance = this;
        }

        public static ADXAddinModule CurrentInstance { get; private set; }

        public object HostApplication { get; set; }

        public string AddinName { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        public virtual void UninstallControls()
        {
        }

        /// <summary>
        /// Registering the add-in with Office is the host's business; the stand-in host finds the
        /// module by its ProgId instead.
        /// </summary>
        public static void ADXRegister(Type t)
        {
        }

        public static void ADXUnregister(Type t)
        {
        }
    }

    /// <summary>
    /// What the ribbon's tab, groups and buttons share; each adds itself to the module's container.
    /// </summary>
    public abstract class ADXRibbonControl : Component, IRibbonControl
    {
        protected ADXRibbonControl(IContainer container)
        {
            container.Add(this);
            Visible = true;
            Controls = new List<ADXRibbonControl>();
        }

        public string Caption { get; set; }

        public string Id { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public bool Visible { get; set; }

        public Color ImageTransparentColor { get; set; }

        public List<ADXRibbonControl> Controls { get; private set; }
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        public ADXRibbonTab(IContainer container) : base(container) { }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        public ADXRibbonButton(IContainer container) : base(container) { }

        public event ADXRibbonOnAction_EventHandler OnClick;

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        public string SuperTip { get; set; }

        /// <summary>
        /// What the host does when the user clicks the button.
        /// </summary>
        public void RaiseOnClick()
        {
            if (OnClick != null) OnClick(this, this, false);
        }
    }

    public class ADXWordAppEvents : Component
    {
        public ADXWordAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXHostActiveObject_EventHandler DocumentOpen;

        public event ADXHostWindow_EventHandler WindowActivate;
    }

    public class ADXExcelAppEvents : Component
    {
        public ADXExcelAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXHostActiveObject_EventHandler WorkbookOpen;

        public event ADXHostWindow_EventHandler WindowActivate;
    }

    public class ADXPowerPointAppEvents : Component
    {
        public ADXPowerPointAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXHostActiveObject_EventHandler PresentationOpen;

        public event ADXHostWindow_EventHandler WindowActivate;
    }
}

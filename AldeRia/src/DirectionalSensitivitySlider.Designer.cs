using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace AldeRia
{
	public partial class DirectionalSensitivitySlider
    {
        private IContainer components = null;
        
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Designer Generated Code
        private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            }
        #endregion
    }
}

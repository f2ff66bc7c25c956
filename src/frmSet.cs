/*
 * A settings dialog for four rows of cost_app_style in the main database (domain, KjOpen,
 * taskTime, locked). The Load handler reads each row into its control. Saving writes them back
 * through m_lngSaveStyle, which updates the row or inserts it when it is missing. With no database
 * path set, the controls keep their defaults and Save only closes the window.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using NorlaLin.PublicTools;

namespace NorlaLin
{
    /// <summary>
    /// 系统设置（托盘菜单“设置”）：平台地址、开机启动、任务轮询时间、自动登录
    /// </summary>
    public class frmSet : Form
    {
        #region 窗体变量声明
        private Label lblDomain;
        private Label lblKjOpen;
        private Label lblTaskTime;
        private Label lblLocked;
        private Label lblTip;
        private TextBox txtDomain;
        private ComboBox cboKjOpen;
        private NumericUpDown numTaskTime;
        private ComboBox cboLocked;
        private Button btnSave;
        private Button btnCancel;
        #endregion

        public frmSet()
        {
            InitializeComponent();
        }

        #region 初始化界面
        /// <summary>
        /// Each label and its control sit on a row 35 pixels below the previous one, starting at y
        /// = 20.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDomain = NewLabel("平台地址：", 20);
            this.lblKjOpen = NewLabel("开机启动：", 55);
            this.lblTaskTime = NewLabel("任务轮询（分钟）：", 90);
            this.lblLocked = NewLabel("自动登录：", 125);
            this.lblTip = NewLabel("修改后在下次启动程序时生效。", 160);
            this.lblTip.ForeColor = Color.DimGray;
            this.txtDomain = new TextBox();
            this.cboKjOpen = NewYesNo(52);
            this.numTaskTime = new NumericUpDown();
            this.cboLocked = NewYesNo(122);
            this.btnSave = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.numTaskTime)).BeginInit();
            this.SuspendLayout();
            // 
            // txtDomain
            // 
            this.txtDomain.Location = new Point(140, 17);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.Size = new Size(200, 21);
            // 
            // numTaskTime
            // 
            // The desktop polls every 3 minutes when the value is under 3, so 1 and 2 are allowed
            // but act as 3.
            this.numTaskTime.Location = new Point(140, 87);
            this.numTaskTime.Maximum = 1440;
            this.numTaskTime.Minimum = 1;
            this.numTaskTime.Name = "numTaskTime";
            this.numTaskTime.Size = new Size(80, 21);
            this.numTaskTime.Value = 3;
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(160, 195);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 25);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(255, 195);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";
            // 
            // frmSet
            // 
            this.AcceptButton = this.btnSave;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(360, 235);
            this.Controls.AddRange(new Control[] { this.lblDomain, this.txtDomain, this.lblKjOpen, this.cboKjOpen,
                this.lblTaskTime, this.numTaskTime, this.lblLocked, this.cboLocked, this.lblTip, this.btnSave, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSet";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "设置";
            this.Load += new EventHandler(this.frmSet_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numTaskTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static Label NewLabel(string text, int y)
        {
            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Location = new Point(20, y);
            lbl.Text = text;
            return lbl;
        }

        private static ComboBox NewYesNo(int y)
        {
            ComboBox cbo = new ComboBox();
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
            cbo.Items.AddRange(new object[] { "是", "否" });
            cbo.Location = new Point(140, y);
            cbo.Size = new Size(80, 20);
            return cbo;
        }
        #endregion

        #region 读取设置
        private void frmSet_Load(object sender, EventArgs e)
        {
            // The controls then keep their designer defaults: an empty address, no selection in
            // either yes/no box, and 3 minutes.
            if (string.IsNullOrEmpty(Common.strDBPath[Common.bytMainFormDBIndex]))
            {
                return;
            }
            string strValue = "";
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='domain'", out strValue);
            txtDomain.Text = strValue;
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='KjOpen'", out strValue);
            // Any stored value other than "是", including no value, is shown as "否".
            cboKjOpen.SelectedItem = strValue == "是" ? "是" : "否";
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='taskTime'", out strValue);
            int intMinutes;
            if (int.TryParse(strValue, out intMinutes))
            {
                // The stored value is clamped into the control's range: "0" shows 1, "5000" shows
                // 1440, and text that is not a number keeps the default 3.
                numTaskTime.Value = Math.Max(numTaskTime.Minimum, Math.Min(numTaskTime.Maximum, intMinutes));
            }
            // Like the desktop, anything but "否" (also no value) counts as auto login on.
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='locked'", out strValue);
            cboLocked.SelectedItem = strValue == "否" ? "否" : "是";
        }
        #endregion

        #region 保存设置
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Common.strDBPath[Common.bytMainFormDBIndex]))
            {
                // Closing a modal form this way returns Cancel to the ShowDialog caller.
                Close();
                return;
            }
            string strDomain = txtDomain.Text.Trim().TrimEnd('/');
            if (strDomain == "")
            {
                MessageBox.Show(this, "请输入平台地址！", "设置", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // SelectedItem is not null here, because whenever a database path is set the Load
            // handler picks an item in both boxes. The && stops at the first failed write; the
            // writes before it stay saved, since no transaction covers them.
            bool blnOK = m_lngSaveStyle("domain", strDomain) >= 0
                && m_lngSaveStyle("KjOpen", cboKjOpen.SelectedItem.ToString()) >= 0
                && m_lngSaveStyle("taskTime", ((int)numTaskTime.Value).ToString()) >= 0
                && m_lngSaveStyle("locked", cboLocked.SelectedItem.ToString()) >= 0;
            if (!blnOK)
            {
                MessageBox.Show(this, "保存失败！", "设置", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            MessageBox.Show(this, "保存成功，下次启动时生效。", "设置", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // On a form shown with ShowDialog, setting DialogResult closes it and returns OK;
            // after a failure or an empty address the dialog stays open.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 保存一项cost_app_style设置（code = 键，nr = 值），没有该项时新增；值以参数传入。
        /// 返回受影响行数，失败返回-1
        /// </summary>
        internal static long m_lngSaveStyle(string strCode, string strValue)
        {
            long lngAffected = 0;
            DBHelper.DBService objDB = new DBHelper.DBService();
            try
            {
                objDB.m_strDBPath = Common.strDBPath[Common.bytMainFormDBIndex];
                IDataParameter[] objParams = null;
                objDB.CreateDatabaseParameter(2, out objParams);
                objParams[0].Value = strValue;
                objParams[1].Value = strCode;
                // The ? placeholders are positional, so the parameter values must follow their
                // order in the SQL: nr first, then code.
                objDB.lngExecuteParameterSQL("update cost_app_style set nr = ? where code = ?", ref lngAffected, objParams);
                // No row was updated, so none has this code; the key also becomes the mc column,
                // and lngAffected then holds the insert count.
                if (lngAffected == 0)
                {
                    // New rows get type 0, so none of the desktop's style lists (type > 0) pick
                    // them up.
                    objDB.CreateDatabaseParameter(3, out objParams);
                    objParams[0].Value = strCode;
                    objParams[1].Value = strCode;
                    objParams[2].Value = strValue;
                    objDB.lngExecuteParameterSQL("insert into cost_app_style(code,mc,nr,type,sortid) values(?,?,?,0,0)", ref lngAffected, objParams);
                }
            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
                // Any error is logged and reported as -1; the save handler treats any negative
                // result as failure.
                lngAffected = -1;
            }
            finally
            {
                // The database service is disposed on both the success and the error path.
                objDB.Dispose();
            }
            return lngAffected;
        }
        #endregion
    }
}

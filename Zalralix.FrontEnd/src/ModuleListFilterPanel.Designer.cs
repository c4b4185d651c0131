namespace Zalralix.FrontEnd
{
    partial class ModuleListFilterPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.div = new Zalralix.UI.PictureElement();
            this.headingLabel = new Zalralix.UI.FancyLabel();
            this.CategoryList = new System.Windows.Forms.ListBox();
            this.freeMod_tx = new Zalralix.UI.TextElement();
            this.freeMod_cb = new Zalralix.UI.SkinnedCheckBox();
            this.ownedMod_tx = new Zalralix.UI.TextElement();
            this.ownedMod_cb = new Zalralix.UI.SkinnedCheckBox();
            this.hardware_tx = new Zalralix.UI.TextElement();
            this.hardware_cb = new Zalralix.UI.SkinnedCheckBox();
            this.moduleFilterTitle = new Zalralix.UI.FancyLabel();
            this.categoryFilterTitle = new Zalralix.UI.FancyLabel();
            this.groupPanel = new System.Windows.Forms.Panel();
            this.groupPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // div
            // 
            this.div.BackgroundImage = global::Zalralix.FrontEnd.Frontend2_res.horizontal_split;
            this.div.Location = new System.Drawing.Point(3, 107);
            this.div.Name = "div";
            this.div.Size = new System.Drawing.Size(515, 2);
            this.div.TabIndex = 26;
            this.div.Tag = "515, 2";
            // 
            // headingLabel
            // 
            this.headingLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.headingLabel.DisableFade = false;
            this.headingLabel.Font = new System.Drawing.Font("Verdana", 36F);
            this.headingLabel.ForeColor = System.Drawing.Color.Gainsboro;
            this.headingLabel.Location = new System.Drawing.Point(3, 6);
            this.headingLabel.Name = "headingLabel";
            this.headingLabel.Size = new System.Drawing.Size(442, 44);
            this.headingLabel.TabIndex = 25;
            this.headingLabel.Tag = "442, 44";
            this.headingLabel.Text = "Module List Filter";
            // 
            // CategoryList
            // 
            this.CategoryList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.CategoryList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CategoryList.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryList.ForeColor = System.Drawing.Color.Gainsboro;
            this.CategoryList.FormattingEnabled = true;
            this.CategoryList.ItemHeight = 15;
            this.CategoryList.Location = new System.Drawing.Point(8, 132);
            this.CategoryList.Name = "CategoryList";
            this.CategoryList.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.CategoryList.Size = new System.Drawing.Size(242, 77);
            this.CategoryList.TabIndex = 27;
            this.CategoryList.Tag = "242, 77";
            // 
            // freeMod_tx
            // 
            this.freeMod_tx.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.freeMod_tx.DisableFade = true;
            this.freeMod_tx.Highlight = false;
            this.freeMod_tx.Location = new System.Drawing.Point(27, 20);
            this.freeMod_tx.Name = "freeMod_tx";
            this.freeMod_tx.Size = new System.Drawing.Size(168, 15);
            this.freeMod_tx.TabIndex = 47;
            this.freeMod_tx.Tag = "168, 15";
            this.freeMod_tx.Tag2 = null;
            this.freeMod_tx.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.freeMod_tx.TextColour = System.Drawing.Color.Gainsboro;
            this.freeMod_tx.TextColour2 = null;
            this.freeMod_tx.TextFont = new System.Drawing.Font("Verdana", 15.75F);
            this.freeMod_tx.TextValue = "Only show free modules";
            // 
            // freeMod_cb
            // 
            this.freeMod_cb.BrightnessBias = 0;
            this.freeMod_cb.ButtonFont = null;
            this.freeMod_cb.ButtonText = null;
            this.freeMod_cb.Checked = false;
            this.freeMod_cb.CheckText = this.freeMod_tx;
            this.freeMod_cb.Cursor = System.Windows.Forms.Cursors.Hand;
            this.freeMod_cb.DisableFade = true;
            this.freeMod_cb.Location = new System.Drawing.Point(4, 16);
            this.freeMod_cb.Name = "freeMod_cb";
            this.freeMod_cb.Size = new System.Drawing.Size(23, 22);
            this.freeMod_cb.TabIndex = 46;
            this.freeMod_cb.TabStop = false;
            this.freeMod_cb.Tag = "23, 22";
            this.freeMod_cb.Underlined = false;
            // 
            // ownedMod_tx
            // 
            this.ownedMod_tx.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.ownedMod_tx.DisableFade = true;
            this.ownedMod_tx.Highlight = false;
            this.ownedMod_tx.Location = new System.Drawing.Point(27, 44);
            this.ownedMod_tx.Name = "ownedMod_tx";
            this.ownedMod_tx.Size = new System.Drawing.Size(168, 15);
            this.ownedMod_tx.TabIndex = 49;
            this.ownedMod_tx.Tag = "168, 15";
            this.ownedMod_tx.Tag2 = null;
            this.ownedMod_tx.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ownedMod_tx.TextColour = System.Drawing.Color.Gainsboro;
            this.ownedMod_tx.TextColour2 = null;
            this.ownedMod_tx.TextFont = new System.Drawing.Font("Verdana", 15.75F);
            this.ownedMod_tx.TextValue = "Only show installed modules";
            // 
            // ownedMod_cb
            // 
            this.ownedMod_cb.BrightnessBias = 0;
            this.ownedMod_cb.ButtonFont = null;
            this.ownedMod_cb.ButtonText = null;
            this.ownedMod_cb.Checked = false;
            this.ownedMod_cb.CheckText = this.ownedMod_tx;
            this.ownedMod_cb.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ownedMod_cb.DisableFade = true;
            this.ownedMod_cb.Location = new System.Drawing.Point(4, 40);
            this.ownedMod_cb.Name = "ownedMod_cb";
            this.ownedMod_cb.Size = new System.Drawing.Size(23, 22);
            this.ownedMod_cb.TabIndex = 48;
            this.ownedMod_cb.TabStop = false;
            this.ownedMod_cb.Tag = "23, 22";
            this.ownedMod_cb.Underlined = false;
            // 
            // hardware_tx
            // 
            this.hardware_tx.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.hardware_tx.DisableFade = true;
            this.hardware_tx.Highlight = false;
            this.hardware_tx.Location = new System.Drawing.Point(27, 68);
            this.hardware_tx.Name = "hardware_tx";
            this.hardware_tx.Size = new System.Drawing.Size(168, 15);
            this.hardware_tx.TabIndex = 51;
            this.hardware_tx.Tag = "168, 15";
            this.hardware_tx.Tag2 = null;
            this.hardware_tx.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.hardware_tx.TextColour = System.Drawing.Color.Gainsboro;
            this.hardware_tx.TextColour2 = null;
            this.hardware_tx.TextFont = new System.Drawing.Font("Verdana", 15.75F);
            this.hardware_tx.TextValue = "Hide Hardware and Tools";
            // 
            // hardware_cb
            // 
            this.hardware_cb.BrightnessBias = 0;
            this.hardware_cb.ButtonFont = null;
            this.hardware_cb.ButtonText = null;
            this.hardware_cb.Checked = false;
            this.hardware_cb.CheckText = this.hardware_tx;
            this.hardware_cb.Cursor = System.Windows.Forms.Cursors.Hand;
            this.hardware_cb.DisableFade = true;
            this.hardware_cb.Location = new System.Drawing.Point(4, 64);
            this.hardware_cb.Name = "hardware_cb";
            this.hardware_cb.Size = new System.Drawing.Size(23, 22);
            this.hardware_cb.TabIndex = 50;
            this.hardware_cb.TabStop = false;
            this.hardware_cb.Tag = "23, 22";
            this.hardware_cb.Underlined = false;
            // 
            // moduleFilterTitle
            // 
            this.moduleFilterTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.moduleFilterTitle.DisableFade = false;
            this.moduleFilterTitle.Font = new System.Drawing.Font("Verdana", 15.75F);
            this.moduleFilterTitle.ForeColor = System.Drawing.Color.Gainsboro;
            this.moduleFilterTitle.Location = new System.Drawing.Point(3, 0);
            this.moduleFilterTitle.Name = "moduleFilterTitle";
            this.moduleFilterTitle.Size = new System.Drawing.Size(169, 17);
            this.moduleFilterTitle.TabIndex = 54;
            this.moduleFilterTitle.Tag = "169, 17";
            this.moduleFilterTitle.Text = "Module Filter";
            // 
            // categoryFilterTitle
            // 
            this.categoryFilterTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.categoryFilterTitle.DisableFade = false;
            this.categoryFilterTitle.Font = new System.Drawing.Font("Verdana", 15.75F);
            this.categoryFilterTitle.ForeColor = System.Drawing.Color.Gainsboro;
            this.categoryFilterTitle.Location = new System.Drawing.Point(3, 112);
            this.categoryFilterTitle.Name = "categoryFilterTitle";
            this.categoryFilterTitle.Size = new System.Drawing.Size(169, 17);
            this.categoryFilterTitle.TabIndex = 55;
            this.categoryFilterTitle.Tag = "169, 17";
            this.categoryFilterTitle.Text = "Category Filter";
            // 
            // groupPanel
            // 
            this.groupPanel.Controls.Add(this.moduleFilterTitle);
            this.groupPanel.Controls.Add(this.div);
            this.groupPanel.Controls.Add(this.categoryFilterTitle);
            this.groupPanel.Controls.Add(this.CategoryList);
            this.groupPanel.Controls.Add(this.freeMod_cb);
            this.groupPanel.Controls.Add(this.hardware_tx);
            this.groupPanel.Controls.Add(this.freeMod_tx);
            this.groupPanel.Controls.Add(this.hardware_cb);
            this.groupPanel.Controls.Add(this.ownedMod_cb);
            this.groupPanel.Controls.Add(this.ownedMod_tx);
            this.groupPanel.Location = new System.Drawing.Point(3, 53);
            this.groupPanel.Name = "groupPanel";
            this.groupPanel.Size = new System.Drawing.Size(529, 239);
            this.groupPanel.TabIndex = 57;
            this.groupPanel.Tag = "529, 239";
            // 
            // ModuleListFilterPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.Controls.Add(this.groupPanel);
            this.Controls.Add(this.headingLabel);
            this.Name = "ModuleListFilterPanel";
            this.Size = new System.Drawing.Size(535, 300);
            this.Tag = "535, 300";
            this.groupPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Zalralix.UI.FancyLabel headingLabel;
        /// <summary>
        /// Multi-select list of distinct minor categories, where a selected entry is shown. Save
        /// stores the unselected names in CategoryFilter, each followed by '\0'.
        /// </summary>
        private System.Windows.Forms.ListBox CategoryList;
        private Zalralix.UI.TextElement freeMod_tx;
        /// <summary>
        /// These mirror ModuleFilterFree, ModuleFilterInstalled and ModuleFilterHardware. Changes
        /// are saved only after AlignForPopup wires the handlers.
        /// </summary>
        private Zalralix.UI.SkinnedCheckBox freeMod_cb;
        private Zalralix.UI.TextElement ownedMod_tx;
        private Zalralix.UI.SkinnedCheckBox ownedMod_cb;
        private Zalralix.UI.TextElement hardware_tx;
        private Zalralix.UI.SkinnedCheckBox hardware_cb;
        private Zalralix.UI.FancyLabel moduleFilterTitle;
        private Zalralix.UI.FancyLabel categoryFilterTitle;
        private System.Windows.Forms.Panel groupPanel;
        private Zalralix.UI.PictureElement div;
    }
}

namespace Zalralix.FrontEnd
{
    partial class ModuleItem2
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
            this.NamePanel = new System.Windows.Forms.Panel();
            this.DescriptionTextElement = new Zalralix.UI.TextElement();
            this.NameElement = new Zalralix.UI.TextElement();
            this.ImageElement = new Zalralix.UI.PictureElement();
            this.PricePanel = new System.Windows.Forms.Panel();
            this.PriceTextElement = new Zalralix.UI.TextElement();
            this.CategoryPanel = new System.Windows.Forms.Panel();
            this.CategoryElementB = new Zalralix.UI.TextElement();
            this.CategoryElementA = new Zalralix.UI.TextElement();
            this.DatePanel = new System.Windows.Forms.Panel();
            this.DateTextElement = new Zalralix.UI.TextElement();
            this.NamePanel.SuspendLayout();
            this.PricePanel.SuspendLayout();
            this.CategoryPanel.SuspendLayout();
            this.DatePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // NamePanel
            // 
            this.NamePanel.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.NamePanel.Controls.Add(this.DescriptionTextElement);
            this.NamePanel.Controls.Add(this.NameElement);
            this.NamePanel.Controls.Add(this.ImageElement);
            this.NamePanel.Location = new System.Drawing.Point(2, 2);
            this.NamePanel.Name = "NamePanel";
            this.NamePanel.Size = new System.Drawing.Size(286, 44);
            this.NamePanel.TabIndex = 1;
            // 
            // DescriptionTextElement
            // 
            this.DescriptionTextElement.BackColor = System.Drawing.Color.Transparent;
            this.DescriptionTextElement.DisableFade = false;
            this.DescriptionTextElement.Highlight = false;
            this.DescriptionTextElement.Location = new System.Drawing.Point(48, 23);
            this.DescriptionTextElement.Name = "DescriptionTextElement";
            this.DescriptionTextElement.Size = new System.Drawing.Size(238, 12);
            this.DescriptionTextElement.TabIndex = 2;
            this.DescriptionTextElement.TabStop = false;
            this.DescriptionTextElement.Tag2 = null;
            this.DescriptionTextElement.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.DescriptionTextElement.TextColour = System.Drawing.Color.LightGray;
            this.DescriptionTextElement.TextColour2 = null;
            this.DescriptionTextElement.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DescriptionTextElement.TextValue = "Official zalralix product";
            // 
            // NameElement
            // 
            this.NameElement.BackColor = System.Drawing.Color.Transparent;
            this.NameElement.DisableFade = false;
            this.NameElement.Highlight = false;
            this.NameElement.Location = new System.Drawing.Point(44, 1);
            this.NameElement.Name = "NameElement";
            this.NameElement.Size = new System.Drawing.Size(242, 21);
            this.NameElement.TabIndex = 1;
            this.NameElement.TabStop = false;
            this.NameElement.Tag2 = null;
            this.NameElement.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.NameElement.TextColour = System.Drawing.Color.WhiteSmoke;
            this.NameElement.TextColour2 = null;
            this.NameElement.TextFont = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NameElement.TextValue = "Discover the Planets";
            // 
            // ImageElement
            // 
            this.ImageElement.BackgroundImage = ((System.Drawing.Image)(global::Frontend2_res.modules_logo2));
            this.ImageElement.Location = new System.Drawing.Point(1, 1);
            this.ImageElement.Name = "ImageElement";
            this.ImageElement.Size = new System.Drawing.Size(48, 42);
            this.ImageElement.TabIndex = 0;
            // 
            // PricePanel
            // 
            this.PricePanel.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.PricePanel.Controls.Add(this.PriceTextElement);
            this.PricePanel.Location = new System.Drawing.Point(290, 2);
            this.PricePanel.Name = "PricePanel";
            this.PricePanel.Size = new System.Drawing.Size(64, 44);
            this.PricePanel.TabIndex = 2;
            // 
            // PriceTextElement
            // 
            this.PriceTextElement.BackColor = System.Drawing.Color.Transparent;
            this.PriceTextElement.DisableFade = false;
            this.PriceTextElement.Highlight = false;
            this.PriceTextElement.Location = new System.Drawing.Point(2, 3);
            this.PriceTextElement.Name = "PriceTextElement";
            this.PriceTextElement.Size = new System.Drawing.Size(61, 23);
            this.PriceTextElement.TabIndex = 0;
            this.PriceTextElement.TabStop = false;
            this.PriceTextElement.Tag = "";
            this.PriceTextElement.Tag2 = null;
            this.PriceTextElement.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.PriceTextElement.TextColour = System.Drawing.Color.LightSlateGray;
            this.PriceTextElement.TextColour2 = null;
            this.PriceTextElement.TextFont = new System.Drawing.Font("Verdana", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PriceTextElement.TextValue = "$4.00";
            // 
            // CategoryPanel
            // 
            this.CategoryPanel.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.CategoryPanel.Controls.Add(this.CategoryElementB);
            this.CategoryPanel.Controls.Add(this.CategoryElementA);
            this.CategoryPanel.Location = new System.Drawing.Point(356, 2);
            this.CategoryPanel.Name = "CategoryPanel";
            this.CategoryPanel.Size = new System.Drawing.Size(64, 44);
            this.CategoryPanel.TabIndex = 3;
            // 
            // CategoryElementB
            // 
            this.CategoryElementB.BackColor = System.Drawing.Color.Transparent;
            this.CategoryElementB.DisableFade = false;
            this.CategoryElementB.Highlight = false;
            this.CategoryElementB.Location = new System.Drawing.Point(2, 23);
            this.CategoryElementB.Name = "CategoryElementB";
            this.CategoryElementB.Size = new System.Drawing.Size(61, 17);
            this.CategoryElementB.TabIndex = 1;
            this.CategoryElementB.TabStop = false;
            this.CategoryElementB.Tag2 = null;
            this.CategoryElementB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CategoryElementB.TextColour = System.Drawing.Color.FromArgb(150, 160, 180);
            this.CategoryElementB.TextColour2 = null;
            this.CategoryElementB.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryElementB.TextValue = "abc";
            // 
            // CategoryElementA
            // 
            this.CategoryElementA.BackColor = System.Drawing.Color.Transparent;
            this.CategoryElementA.DisableFade = false;
            this.CategoryElementA.Highlight = false;
            this.CategoryElementA.Location = new System.Drawing.Point(2, 4);
            this.CategoryElementA.Name = "CategoryElementA";
            this.CategoryElementA.Size = new System.Drawing.Size(62, 17);
            this.CategoryElementA.TabIndex = 0;
            this.CategoryElementA.TabStop = false;
            this.CategoryElementA.Tag2 = null;
            this.CategoryElementA.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.CategoryElementA.TextColour = System.Drawing.Color.FromArgb(150, 160, 180);
            this.CategoryElementA.TextColour2 = null;
            this.CategoryElementA.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryElementA.TextValue = "abc";
            // 
            // DatePanel
            // 
            this.DatePanel.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.DatePanel.Controls.Add(this.DateTextElement);
            this.DatePanel.Location = new System.Drawing.Point(422, 2);
            this.DatePanel.Name = "DatePanel";
            this.DatePanel.Size = new System.Drawing.Size(64, 44);
            this.DatePanel.TabIndex = 4;
            // 
            // DateTextElement
            // 
            this.DateTextElement.BackColor = System.Drawing.Color.Transparent;
            this.DateTextElement.DisableFade = false;
            this.DateTextElement.Highlight = false;
            this.DateTextElement.Location = new System.Drawing.Point(4, 6);
            this.DateTextElement.Name = "DateTextElement";
            this.DateTextElement.Size = new System.Drawing.Size(59, 29);
            this.DateTextElement.TabIndex = 0;
            this.DateTextElement.TabStop = false;
            this.DateTextElement.Tag2 = null;
            this.DateTextElement.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.DateTextElement.TextColour = System.Drawing.Color.Silver;
            this.DateTextElement.TextColour2 = null;
            this.DateTextElement.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DateTextElement.TextValue = "4/04/06";
            // 
            // ModuleItem2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(72, 72, 72);
            this.Controls.Add(this.DatePanel);
            this.Controls.Add(this.CategoryPanel);
            this.Controls.Add(this.PricePanel);
            this.Controls.Add(this.NamePanel);
            this.Name = "ModuleItem2";
            this.Size = new System.Drawing.Size(490, 48);
            this.NamePanel.ResumeLayout(false);
            this.PricePanel.ResumeLayout(false);
            this.CategoryPanel.ResumeLayout(false);
            this.DatePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Zalralix.UI.PictureElement ImageElement;
        private System.Windows.Forms.Panel NamePanel;
        private Zalralix.UI.TextElement DescriptionTextElement;
        private Zalralix.UI.TextElement NameElement;
        private System.Windows.Forms.Panel PricePanel;
        private System.Windows.Forms.Panel CategoryPanel;
        private System.Windows.Forms.Panel DatePanel;
        private Zalralix.UI.TextElement PriceTextElement;
        private Zalralix.UI.TextElement CategoryElementA;
        private Zalralix.UI.TextElement CategoryElementB;
        private Zalralix.UI.TextElement DateTextElement;
    }
}

namespace dip.UI
{
    partial class LayoversUi
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.layoverTimePicker = new System.Windows.Forms.DateTimePicker();
            this.okButton = new System.Windows.Forms.Button();
            this.stopsListBox = new System.Windows.Forms.ListBox();
            this.layoverLabel = new System.Windows.Forms.Label();
            this.beginTimePicker = new System.Windows.Forms.DateTimePicker();
            this.beginTimeLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // layoverTimePicker
            // 
            this.layoverTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.layoverTimePicker.Location = new System.Drawing.Point(181, 29);
            this.layoverTimePicker.Name = "layoverTimePicker";
            this.layoverTimePicker.ShowCheckBox = true;
            this.layoverTimePicker.ShowUpDown = true;
            this.layoverTimePicker.Size = new System.Drawing.Size(91, 20);
            this.layoverTimePicker.TabIndex = 0;
            this.layoverTimePicker.Value = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.layoverTimePicker.ValueChanged += new System.EventHandler(this.layoverTimePicker_ValueChanged);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(106, 160);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "ok";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // stopsListBox
            // 
            this.stopsListBox.FormattingEnabled = true;
            this.stopsListBox.Location = new System.Drawing.Point(13, 13);
            this.stopsListBox.Name = "stopsListBox";
            this.stopsListBox.Size = new System.Drawing.Size(120, 134);
            this.stopsListBox.TabIndex = 2;
            this.stopsListBox.SelectedIndexChanged += new System.EventHandler(this.stopsListBox_SelectedIndexChanged);
            // 
            // layoverLabel
            // 
            this.layoverLabel.AutoSize = true;
            this.layoverLabel.Location = new System.Drawing.Point(178, 13);
            this.layoverLabel.Name = "layoverLabel";
            this.layoverLabel.Size = new System.Drawing.Size(34, 13);
            this.layoverLabel.TabIndex = 3;
            this.layoverLabel.Text = "Pobyt";
            // 
            // beginTimePicker
            // 
            this.beginTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.beginTimePicker.Location = new System.Drawing.Point(181, 127);
            this.beginTimePicker.Name = "beginTimePicker";
            this.beginTimePicker.ShowUpDown = true;
            this.beginTimePicker.Size = new System.Drawing.Size(91, 20);
            this.beginTimePicker.TabIndex = 0;
            this.beginTimePicker.Value = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            // 
            // beginTimeLabel
            // 
            this.beginTimeLabel.AutoSize = true;
            this.beginTimeLabel.Location = new System.Drawing.Point(178, 111);
            this.beginTimeLabel.Name = "beginTimeLabel";
            this.beginTimeLabel.Size = new System.Drawing.Size(77, 13);
            this.beginTimeLabel.TabIndex = 3;
            this.beginTimeLabel.Text = "Počáteční čas";
            // 
            // LayoversUi
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 195);
            this.ControlBox = false;
            this.Controls.Add(this.beginTimeLabel);
            this.Controls.Add(this.layoverLabel);
            this.Controls.Add(this.stopsListBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.beginTimePicker);
            this.Controls.Add(this.layoverTimePicker);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayoversUi";
            this.Text = "pobyty";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DateTimePicker layoverTimePicker;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.ListBox stopsListBox;
        private System.Windows.Forms.Label layoverLabel;
        private System.Windows.Forms.DateTimePicker beginTimePicker;
        private System.Windows.Forms.Label beginTimeLabel;
    }
}

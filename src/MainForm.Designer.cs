namespace dip
{
    partial class MainForm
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
            this.loadLineButton = new System.Windows.Forms.Button();
            this.loadStockButton = new System.Windows.Forms.Button();
            this.vehiclesListView = new System.Windows.Forms.ListView();
            this.trainsetNameLabel = new System.Windows.Forms.Label();
            this.trainsetNameTextBox = new System.Windows.Forms.TextBox();
            this.composeButton = new System.Windows.Forms.Button();
            this.trainsetsListBox = new System.Windows.Forms.ListBox();
            this.trainNameLabel = new System.Windows.Forms.Label();
            this.trainNameTextBox = new System.Windows.Forms.TextBox();
            this.beginLabel = new System.Windows.Forms.Label();
            this.beginPositionUpDown = new System.Windows.Forms.NumericUpDown();
            this.beginSpeedUpDown = new System.Windows.Forms.NumericUpDown();
            this.endLabel = new System.Windows.Forms.Label();
            this.endPositionUpDown = new System.Windows.Forms.NumericUpDown();
            this.endSpeedUpDown = new System.Windows.Forms.NumericUpDown();
            this.planButton = new System.Windows.Forms.Button();
            this.managersListBox = new System.Windows.Forms.ListBox();
            this.simulateButton = new System.Windows.Forms.Button();
            this.simulationProgressBar = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.beginPositionUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beginSpeedUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.endPositionUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.endSpeedUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // loadLineButton
            // 
            this.loadLineButton.Location = new System.Drawing.Point(12, 12);
            this.loadLineButton.Name = "loadLineButton";
            this.loadLineButton.Size = new System.Drawing.Size(120, 23);
            this.loadLineButton.TabIndex = 0;
            this.loadLineButton.Text = "Načíst trať";
            this.loadLineButton.UseVisualStyleBackColor = true;
            this.loadLineButton.Click += new System.EventHandler(this.loadLineButton_Click);
            // 
            // loadStockButton
            // 
            this.loadStockButton.Location = new System.Drawing.Point(138, 12);
            this.loadStockButton.Name = "loadStockButton";
            this.loadStockButton.Size = new System.Drawing.Size(120, 23);
            this.loadStockButton.TabIndex = 1;
            this.loadStockButton.Text = "Načíst vozidla";
            this.loadStockButton.UseVisualStyleBackColor = true;
            this.loadStockButton.Click += new System.EventHandler(this.loadStockButton_Click);
            // 
            // vehiclesListView
            // 
            this.vehiclesListView.HideSelection = false;
            this.vehiclesListView.Location = new System.Drawing.Point(12, 41);
            this.vehiclesListView.Name = "vehiclesListView";
            this.vehiclesListView.Size = new System.Drawing.Size(150, 160);
            this.vehiclesListView.TabIndex = 2;
            this.vehiclesListView.View = System.Windows.Forms.View.List;
            // 
            // trainsetNameLabel
            // 
            this.trainsetNameLabel.AutoSize = true;
            this.trainsetNameLabel.Location = new System.Drawing.Point(168, 41);
            this.trainsetNameLabel.Name = "trainsetNameLabel";
            this.trainsetNameLabel.TabIndex = 3;
            this.trainsetNameLabel.Text = "Název soupravy";
            // 
            // trainsetNameTextBox
            // 
            this.trainsetNameTextBox.Location = new System.Drawing.Point(168, 57);
            this.trainsetNameTextBox.Name = "trainsetNameTextBox";
            this.trainsetNameTextBox.Size = new System.Drawing.Size(120, 20);
            this.trainsetNameTextBox.TabIndex = 4;
            // 
            // composeButton
            // 
            this.composeButton.Location = new System.Drawing.Point(168, 83);
            this.composeButton.Name = "composeButton";
            this.composeButton.Size = new System.Drawing.Size(120, 23);
            this.composeButton.TabIndex = 5;
            this.composeButton.Text = "Sestavit soupravu";
            this.composeButton.UseVisualStyleBackColor = true;
            this.composeButton.Click += new System.EventHandler(this.composeButton_Click);
            // 
            // trainsetsListBox
            // 
            this.trainsetsListBox.FormattingEnabled = true;
            this.trainsetsListBox.Location = new System.Drawing.Point(294, 41);
            this.trainsetsListBox.Name = "trainsetsListBox";
            this.trainsetsListBox.Size = new System.Drawing.Size(120, 160);
            this.trainsetsListBox.TabIndex = 6;
            // 
            // trainNameLabel
            // 
            this.trainNameLabel.AutoSize = true;
            this.trainNameLabel.Location = new System.Drawing.Point(420, 41);
            this.trainNameLabel.Name = "trainNameLabel";
            this.trainNameLabel.TabIndex = 7;
            this.trainNameLabel.Text = "Název vlaku";
            // 
            // trainNameTextBox
            // 
            this.trainNameTextBox.Location = new System.Drawing.Point(420, 57);
            this.trainNameTextBox.Name = "trainNameTextBox";
            this.trainNameTextBox.Size = new System.Drawing.Size(120, 20);
            this.trainNameTextBox.TabIndex = 8;
            // 
            // beginLabel
            // 
            this.beginLabel.AutoSize = true;
            this.beginLabel.Location = new System.Drawing.Point(420, 83);
            this.beginLabel.Name = "beginLabel";
            this.beginLabel.TabIndex = 9;
            this.beginLabel.Text = "Začátek [m], [km/h]";
            // 
            // beginPositionUpDown
            // 
            this.beginPositionUpDown.Location = new System.Drawing.Point(420, 99);
            this.beginPositionUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.beginPositionUpDown.Name = "beginPositionUpDown";
            this.beginPositionUpDown.Size = new System.Drawing.Size(70, 20);
            this.beginPositionUpDown.TabIndex = 10;
            // 
            // beginSpeedUpDown
            // 
            this.beginSpeedUpDown.Location = new System.Drawing.Point(496, 99);
            this.beginSpeedUpDown.Maximum = new decimal(new int[] { 400, 0, 0, 0 });
            this.beginSpeedUpDown.Name = "beginSpeedUpDown";
            this.beginSpeedUpDown.Size = new System.Drawing.Size(44, 20);
            this.beginSpeedUpDown.TabIndex = 11;
            // 
            // endLabel
            // 
            this.endLabel.AutoSize = true;
            this.endLabel.Location = new System.Drawing.Point(420, 125);
            this.endLabel.Name = "endLabel";
            this.endLabel.TabIndex = 12;
            this.endLabel.Text = "Konec [m], [km/h]";
            // 
            // endPositionUpDown
            // 
            this.endPositionUpDown.Location = new System.Drawing.Point(420, 141);
            this.endPositionUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.endPositionUpDown.Name = "endPositionUpDown";
            this.endPositionUpDown.Size = new System.Drawing.Size(70, 20);
            this.endPositionUpDown.TabIndex = 13;
            // 
            // endSpeedUpDown
            // 
            this.endSpeedUpDown.Location = new System.Drawing.Point(496, 141);
            this.endSpeedUpDown.Maximum = new decimal(new int[] { 400, 0, 0, 0 });
            this.endSpeedUpDown.Name = "endSpeedUpDown";
            this.endSpeedUpDown.Size = new System.Drawing.Size(44, 20);
            this.endSpeedUpDown.TabIndex = 14;
            // 
            // planButton
            // 
            this.planButton.Location = new System.Drawing.Point(420, 167);
            this.planButton.Name = "planButton";
            this.planButton.Size = new System.Drawing.Size(120, 23);
            this.planButton.TabIndex = 15;
            this.planButton.Text = "Naplánovat jízdu";
            this.planButton.UseVisualStyleBackColor = true;
            this.planButton.Click += new System.EventHandler(this.planButton_Click);
            // 
            // managersListBox
            // 
            this.managersListBox.FormattingEnabled = true;
            this.managersListBox.Location = new System.Drawing.Point(546, 41);
            this.managersListBox.Name = "managersListBox";
            this.managersListBox.Size = new System.Drawing.Size(120, 160);
            this.managersListBox.TabIndex = 16;
            // 
            // simulateButton
            // 
            this.simulateButton.Location = new System.Drawing.Point(12, 207);
            this.simulateButton.Name = "simulateButton";
            this.simulateButton.Size = new System.Drawing.Size(120, 23);
            this.simulateButton.TabIndex = 17;
            this.simulateButton.Text = "Simulovat";
            this.simulateButton.UseVisualStyleBackColor = true;
            this.simulateButton.Click += new System.EventHandler(this.simulateButton_Click);
            // 
            // simulationProgressBar
            // 
            this.simulationProgressBar.Location = new System.Drawing.Point(138, 207);
            this.simulationProgressBar.Name = "simulationProgressBar";
            this.simulationProgressBar.Size = new System.Drawing.Size(528, 23);
            this.simulationProgressBar.TabIndex = 18;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(678, 242);
            this.Controls.Add(this.simulationProgressBar);
            this.Controls.Add(this.simulateButton);
            this.Controls.Add(this.managersListBox);
            this.Controls.Add(this.planButton);
            this.Controls.Add(this.endSpeedUpDown);
            this.Controls.Add(this.endPositionUpDown);
            this.Controls.Add(this.endLabel);
            this.Controls.Add(this.beginSpeedUpDown);
            this.Controls.Add(this.beginPositionUpDown);
            this.Controls.Add(this.beginLabel);
            this.Controls.Add(this.trainNameTextBox);
            this.Controls.Add(this.trainNameLabel);
            this.Controls.Add(this.trainsetsListBox);
            this.Controls.Add(this.composeButton);
            this.Controls.Add(this.trainsetNameTextBox);
            this.Controls.Add(this.trainsetNameLabel);
            this.Controls.Add(this.vehiclesListView);
            this.Controls.Add(this.loadStockButton);
            this.Controls.Add(this.loadLineButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "Simulace napájení trati";
            ((System.ComponentModel.ISupportInitialize)(this.beginPositionUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beginSpeedUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.endPositionUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.endSpeedUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button loadLineButton;
        private System.Windows.Forms.Button loadStockButton;
        private System.Windows.Forms.ListView vehiclesListView;
        private System.Windows.Forms.Label trainsetNameLabel;
        private System.Windows.Forms.TextBox trainsetNameTextBox;
        private System.Windows.Forms.Button composeButton;
        private System.Windows.Forms.ListBox trainsetsListBox;
        private System.Windows.Forms.Label trainNameLabel;
        private System.Windows.Forms.TextBox trainNameTextBox;
        private System.Windows.Forms.Label beginLabel;
        private System.Windows.Forms.NumericUpDown beginPositionUpDown;
        private System.Windows.Forms.NumericUpDown beginSpeedUpDown;
        private System.Windows.Forms.Label endLabel;
        private System.Windows.Forms.NumericUpDown endPositionUpDown;
        private System.Windows.Forms.NumericUpDown endSpeedUpDown;
        private System.Windows.Forms.Button planButton;
        private System.Windows.Forms.ListBox managersListBox;
        private System.Windows.Forms.Button simulateButton;
        private System.Windows.Forms.ProgressBar simulationProgressBar;
    }
}

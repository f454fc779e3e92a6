/*
 * About dialog showing a fixed title and one OK button that closes it. The button also carries
 * DialogResult.OK, so a ShowDialog caller receives OK.
 */
using System;
using System.Windows.Forms;

namespace WinnyProtocolAnalyzer
{
	/// <summary>
	/// バージョン情報
	/// </summary>
	public class Version : System.Windows.Forms.Form
	{
		public Version()
		{
			InitializeComponent();
		}

		private void OKButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		#region Designer

		private void InitializeComponent()
		{
			this.TitleLabel = new System.Windows.Forms.Label();
			this.OKButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.TitleLabel.Location = new System.Drawing.Point(12, 20);
			this.TitleLabel.Name = "TitleLabel";
			this.TitleLabel.Size = new System.Drawing.Size(276, 24);
			this.TitleLabel.TabIndex = 0;
			this.TitleLabel.Text = "Winny Protocol Analyzer Ver 1.0";
			this.TitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Location = new System.Drawing.Point(112, 60);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(75, 23);
			this.OKButton.TabIndex = 1;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			this.AcceptButton = this.OKButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(300, 100);
			this.Controls.Add(this.TitleLabel);
			this.Controls.Add(this.OKButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Version";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "バージョン情報";
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Label TitleLabel;
		private System.Windows.Forms.Button OKButton;

		#endregion
	}
}

/*
 * Modal settings dialog that copies a Settings object into its controls when it is built and
 * writes the edited values back onto that same object only when OK is pressed. The constructor
 * clamps numbers into each NumericUpDown's range first, since assigning a Value outside
 * Minimum..Maximum throws. The keyword and cluster grids are turned back into new lists, skipping
 * the blank new-entry row and rows with empty text. The three cluster-word combo boxes refill
 * their drop-downs from the cluster grid each time they open, and Cancel writes nothing back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WinnyProtocolAnalyzer
{
	/// <summary>
	/// 環境設定
	/// </summary>
	public class SettingsControl : System.Windows.Forms.Form
	{
		/// <summary>
		/// This is the caller's own object, not a copy, so OKButton_Click changes it in place and
		/// the caller sees the new values without any return value.
		/// </summary>
		Settings settings;

		public SettingsControl(ref Settings settings)
		{
			// コンポーネントの初期化
			InitializeComponent();

			this.settings = settings;

			/* 接続 */
			PortNumericUpDown.Value = Math.Min(Math.Max(settings.Port, 1), 65535);
			UPnPCheckBox.Checked = settings.UPnP;
			// LineSpeed is a float, so it is clamped to 0..1000000 (the control's range) before
			// the cast to decimal. For example, -5 becomes 0.
			LineSpeedNumericUpDown.Value = (decimal)Math.Min(Math.Max(settings.LineSpeed, 0f), 1000000f);
			ConnectionsNumericUpDown.Value = Math.Min(Math.Max(settings.Connections, 1), 100);

			/* 検索 */
			foreach(Keyword keyword in settings.Keywords) {
				KeywordList.Rows.Add(keyword.Enable, keyword.Keywords);
			}
			foreach(Cluster cluster in settings.Clusters) {
				ClusterList.Rows.Add(cluster.ClusterWord);
			}
			// Reads indexes 0 to 2, so ClusterWords must hold at least three entries or this line
			// throws.
			ClusterWord1ComboBox.Text = settings.ClusterWords[0];
			ClusterWord2ComboBox.Text = settings.ClusterWords[1];
			ClusterWord3ComboBox.Text = settings.ClusterWords[2];

			/* データ */
			DataFolderTextBox.Text = settings.DataFolder;

			/* IPアドレス->ドメイン解決 */
			ReverseResolutionCheckBox.Checked = settings.ReverseResolution;
			ReverseResolutionOnlyForNodeCheckBox.Checked = settings.ReverseResolutionOnlyForNode;
			ReverseResolutionOnlyForKeyCheckBox.Checked = settings.ReverseResolutionOnlyForKey;
		}

		/// <summary>
		/// 入力済みのクラスタワード候補
		/// </summary>
		private List<string> ClusterCandidates()
		{
			List<string> candidates = new List<string>();
			foreach(DataGridViewRow row in ClusterList.Rows) {
				// A cell that was never typed into holds null, and IsNullOrEmpty treats that the
				// same as erased text. For example, rows "a", "" and "b" plus the trailing new row
				// give ["a", "b"].
				if(!row.IsNewRow && !string.IsNullOrEmpty((string)row.Cells[0].Value)) {
					candidates.Add((string)row.Cells[0].Value);
				}
			}
			return candidates;
		}

		/// <summary>
		/// クラスタワード候補を選択肢に反映
		/// </summary>
		private void ClusterWordComboBox_DropDown(object sender, EventArgs e)
		{
			ComboBox comboBox = (ComboBox)sender;
			// The items are rebuilt on every drop-down so that cluster words just typed into
			// ClusterList show up without reopening the dialog.
			comboBox.Items.Clear();
			comboBox.Items.AddRange(ClusterCandidates().ToArray());
		}

		/// <summary>
		/// OKボタン押下
		/// </summary>
		private void OKButton_Click(object sender, EventArgs e)
		{
			// EndEdit commits a cell that is still being edited so its text is in Cells before the
			// rows are read. Without it, the last edit would be lost.
			KeywordList.EndEdit();
			ClusterList.EndEdit();

			/* 接続 */
			settings.Port = (int)PortNumericUpDown.Value;
			settings.UPnP = UPnPCheckBox.Checked;
			settings.LineSpeed = (float)LineSpeedNumericUpDown.Value;
			settings.Connections = (int)ConnectionsNumericUpDown.Value;

			/* 検索 */
			List<Keyword> keywords = new List<Keyword>();
			foreach(DataGridViewRow row in KeywordList.Rows) {
				if(!row.IsNewRow && !string.IsNullOrEmpty((string)row.Cells[1].Value)) {
					// A checkbox cell in a row that was added but never ticked can hold null
					// instead of false. The is-bool test turns that into false rather than letting
					// the cast throw.
					keywords.Add(new Keyword() { Enable = (row.Cells[0].Value is bool) && (bool)row.Cells[0].Value, Keywords = (string)row.Cells[1].Value });
				}
			}
			settings.Keywords = keywords;
			settings.Clusters = ClusterCandidates().ConvertAll(word => new Cluster() { ClusterWord = word });
			// The combo text is stored exactly as typed, so it may be empty or be a word that is
			// not in the cluster list.
			settings.ClusterWords = new string[] { ClusterWord1ComboBox.Text, ClusterWord2ComboBox.Text, ClusterWord3ComboBox.Text };

			/* データ */
			settings.DataFolder = DataFolderTextBox.Text;

			/* IPアドレス->ドメイン解決 */
			settings.ReverseResolution = ReverseResolutionCheckBox.Checked;
			settings.ReverseResolutionOnlyForNode = ReverseResolutionOnlyForNodeCheckBox.Checked;
			settings.ReverseResolutionOnlyForKey = ReverseResolutionOnlyForKeyCheckBox.Checked;

			// Setting DialogResult before Close lets a ShowDialog caller tell OK apart from
			// Cancel.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// キャンセルボタン押下
		/// </summary>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		#region Designer

		/// <summary>
		/// The ranges set here (port 1..65535, line speed 0..1000000 with one decimal place,
		/// connections 1..100) match the clamps in the constructor, which runs after this method.
		/// AcceptButton and CancelButton make Enter and Escape act as OK and Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.ConnectionGroup = new System.Windows.Forms.GroupBox();
			this.PortLabel = new System.Windows.Forms.Label();
			this.PortNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.UPnPCheckBox = new System.Windows.Forms.CheckBox();
			this.LineSpeedLabel = new System.Windows.Forms.Label();
			this.LineSpeedNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.ConnectionsLabel = new System.Windows.Forms.Label();
			this.ConnectionsNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.SearchGroup = new System.Windows.Forms.GroupBox();
			this.KeywordList = new System.Windows.Forms.DataGridView();
			this.KeywordList_Enable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.KeywordList_Keywords = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ClusterList = new System.Windows.Forms.DataGridView();
			this.ClusterList_ClusterWord = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ClusterWordLabel = new System.Windows.Forms.Label();
			this.ClusterWord1ComboBox = new System.Windows.Forms.ComboBox();
			this.ClusterWord2ComboBox = new System.Windows.Forms.ComboBox();
			this.ClusterWord3ComboBox = new System.Windows.Forms.ComboBox();
			this.DataGroup = new System.Windows.Forms.GroupBox();
			this.DataFolderLabel = new System.Windows.Forms.Label();
			this.DataFolderTextBox = new System.Windows.Forms.TextBox();
			this.ResolutionGroup = new System.Windows.Forms.GroupBox();
			this.ReverseResolutionCheckBox = new System.Windows.Forms.CheckBox();
			this.ReverseResolutionOnlyForNodeCheckBox = new System.Windows.Forms.CheckBox();
			this.ReverseResolutionOnlyForKeyCheckBox = new System.Windows.Forms.CheckBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.CancelButton_ = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.PortNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.LineSpeedNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ConnectionsNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.KeywordList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ClusterList)).BeginInit();
			this.ConnectionGroup.SuspendLayout();
			this.SearchGroup.SuspendLayout();
			this.DataGroup.SuspendLayout();
			this.ResolutionGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// ConnectionGroup
			// 
			this.ConnectionGroup.Controls.Add(this.PortLabel);
			this.ConnectionGroup.Controls.Add(this.PortNumericUpDown);
			this.ConnectionGroup.Controls.Add(this.UPnPCheckBox);
			this.ConnectionGroup.Controls.Add(this.LineSpeedLabel);
			this.ConnectionGroup.Controls.Add(this.LineSpeedNumericUpDown);
			this.ConnectionGroup.Controls.Add(this.ConnectionsLabel);
			this.ConnectionGroup.Controls.Add(this.ConnectionsNumericUpDown);
			this.ConnectionGroup.Location = new System.Drawing.Point(12, 12);
			this.ConnectionGroup.Name = "ConnectionGroup";
			this.ConnectionGroup.Size = new System.Drawing.Size(496, 80);
			this.ConnectionGroup.TabIndex = 0;
			this.ConnectionGroup.TabStop = false;
			this.ConnectionGroup.Text = "接続";
			this.PortLabel.Location = new System.Drawing.Point(10, 22);
			this.PortLabel.Name = "PortLabel";
			this.PortLabel.Size = new System.Drawing.Size(110, 20);
			this.PortLabel.Text = "接続待ち受けポート";
			this.PortNumericUpDown.Location = new System.Drawing.Point(124, 20);
			this.PortNumericUpDown.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.PortNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.PortNumericUpDown.Name = "PortNumericUpDown";
			this.PortNumericUpDown.Size = new System.Drawing.Size(80, 19);
			this.PortNumericUpDown.TabIndex = 0;
			this.UPnPCheckBox.Location = new System.Drawing.Point(260, 20);
			this.UPnPCheckBox.Name = "UPnPCheckBox";
			this.UPnPCheckBox.Size = new System.Drawing.Size(220, 20);
			this.UPnPCheckBox.TabIndex = 1;
			this.UPnPCheckBox.Text = "UPnPでポートを開放する";
			this.LineSpeedLabel.Location = new System.Drawing.Point(10, 50);
			this.LineSpeedLabel.Name = "LineSpeedLabel";
			this.LineSpeedLabel.Size = new System.Drawing.Size(110, 20);
			this.LineSpeedLabel.Text = "回線速度";
			this.LineSpeedNumericUpDown.DecimalPlaces = 1;
			this.LineSpeedNumericUpDown.Location = new System.Drawing.Point(124, 48);
			this.LineSpeedNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
			this.LineSpeedNumericUpDown.Name = "LineSpeedNumericUpDown";
			this.LineSpeedNumericUpDown.Size = new System.Drawing.Size(80, 19);
			this.LineSpeedNumericUpDown.TabIndex = 2;
			this.ConnectionsLabel.Location = new System.Drawing.Point(260, 50);
			this.ConnectionsLabel.Name = "ConnectionsLabel";
			this.ConnectionsLabel.Size = new System.Drawing.Size(80, 20);
			this.ConnectionsLabel.Text = "最大接続数";
			this.ConnectionsNumericUpDown.Location = new System.Drawing.Point(344, 48);
			this.ConnectionsNumericUpDown.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
			this.ConnectionsNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.ConnectionsNumericUpDown.Name = "ConnectionsNumericUpDown";
			this.ConnectionsNumericUpDown.Size = new System.Drawing.Size(60, 19);
			this.ConnectionsNumericUpDown.TabIndex = 3;
			// 
			// SearchGroup
			// 
			this.SearchGroup.Controls.Add(this.KeywordList);
			this.SearchGroup.Controls.Add(this.ClusterList);
			this.SearchGroup.Controls.Add(this.ClusterWordLabel);
			this.SearchGroup.Controls.Add(this.ClusterWord1ComboBox);
			this.SearchGroup.Controls.Add(this.ClusterWord2ComboBox);
			this.SearchGroup.Controls.Add(this.ClusterWord3ComboBox);
			this.SearchGroup.Location = new System.Drawing.Point(12, 98);
			this.SearchGroup.Name = "SearchGroup";
			this.SearchGroup.Size = new System.Drawing.Size(496, 220);
			this.SearchGroup.TabIndex = 1;
			this.SearchGroup.TabStop = false;
			this.SearchGroup.Text = "検索";
			this.KeywordList.AllowUserToAddRows = true;
			this.KeywordList.AllowUserToDeleteRows = true;
			this.KeywordList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.KeywordList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.KeywordList_Enable,
            this.KeywordList_Keywords});
			this.KeywordList.Location = new System.Drawing.Point(10, 18);
			this.KeywordList.Name = "KeywordList";
			this.KeywordList.RowTemplate.Height = 21;
			this.KeywordList.Size = new System.Drawing.Size(290, 160);
			this.KeywordList.TabIndex = 0;
			this.KeywordList_Enable.HeaderText = "有効";
			this.KeywordList_Enable.Name = "KeywordList_Enable";
			this.KeywordList_Enable.Width = 40;
			this.KeywordList_Keywords.HeaderText = "キーワード候補";
			this.KeywordList_Keywords.Name = "KeywordList_Keywords";
			this.KeywordList_Keywords.Width = 190;
			this.ClusterList.AllowUserToAddRows = true;
			this.ClusterList.AllowUserToDeleteRows = true;
			this.ClusterList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ClusterList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClusterList_ClusterWord});
			this.ClusterList.Location = new System.Drawing.Point(306, 18);
			this.ClusterList.Name = "ClusterList";
			this.ClusterList.RowTemplate.Height = 21;
			this.ClusterList.Size = new System.Drawing.Size(180, 160);
			this.ClusterList.TabIndex = 1;
			this.ClusterList_ClusterWord.HeaderText = "クラスタワード候補";
			this.ClusterList_ClusterWord.Name = "ClusterList_ClusterWord";
			this.ClusterList_ClusterWord.Width = 130;
			this.ClusterWordLabel.Location = new System.Drawing.Point(10, 188);
			this.ClusterWordLabel.Name = "ClusterWordLabel";
			this.ClusterWordLabel.Size = new System.Drawing.Size(80, 20);
			this.ClusterWordLabel.Text = "クラスタワード";
			this.ClusterWord1ComboBox.Location = new System.Drawing.Point(94, 186);
			this.ClusterWord1ComboBox.Name = "ClusterWord1ComboBox";
			this.ClusterWord1ComboBox.Size = new System.Drawing.Size(126, 20);
			this.ClusterWord1ComboBox.TabIndex = 2;
			this.ClusterWord1ComboBox.DropDown += new System.EventHandler(this.ClusterWordComboBox_DropDown);
			this.ClusterWord2ComboBox.Location = new System.Drawing.Point(226, 186);
			this.ClusterWord2ComboBox.Name = "ClusterWord2ComboBox";
			this.ClusterWord2ComboBox.Size = new System.Drawing.Size(126, 20);
			this.ClusterWord2ComboBox.TabIndex = 3;
			this.ClusterWord2ComboBox.DropDown += new System.EventHandler(this.ClusterWordComboBox_DropDown);
			this.ClusterWord3ComboBox.Location = new System.Drawing.Point(358, 186);
			this.ClusterWord3ComboBox.Name = "ClusterWord3ComboBox";
			this.ClusterWord3ComboBox.Size = new System.Drawing.Size(126, 20);
			this.ClusterWord3ComboBox.TabIndex = 4;
			this.ClusterWord3ComboBox.DropDown += new System.EventHandler(this.ClusterWordComboBox_DropDown);
			// 
			// DataGroup
			// 
			this.DataGroup.Controls.Add(this.DataFolderLabel);
			this.DataGroup.Controls.Add(this.DataFolderTextBox);
			this.DataGroup.Location = new System.Drawing.Point(12, 324);
			this.DataGroup.Name = "DataGroup";
			this.DataGroup.Size = new System.Drawing.Size(496, 50);
			this.DataGroup.TabIndex = 2;
			this.DataGroup.TabStop = false;
			this.DataGroup.Text = "データ";
			this.DataFolderLabel.Location = new System.Drawing.Point(10, 22);
			this.DataFolderLabel.Name = "DataFolderLabel";
			this.DataFolderLabel.Size = new System.Drawing.Size(80, 20);
			this.DataFolderLabel.Text = "データフォルダ";
			this.DataFolderTextBox.Location = new System.Drawing.Point(94, 20);
			this.DataFolderTextBox.Name = "DataFolderTextBox";
			this.DataFolderTextBox.Size = new System.Drawing.Size(390, 19);
			this.DataFolderTextBox.TabIndex = 0;
			// 
			// ResolutionGroup
			// 
			this.ResolutionGroup.Controls.Add(this.ReverseResolutionCheckBox);
			this.ResolutionGroup.Controls.Add(this.ReverseResolutionOnlyForNodeCheckBox);
			this.ResolutionGroup.Controls.Add(this.ReverseResolutionOnlyForKeyCheckBox);
			this.ResolutionGroup.Location = new System.Drawing.Point(12, 380);
			this.ResolutionGroup.Name = "ResolutionGroup";
			this.ResolutionGroup.Size = new System.Drawing.Size(496, 96);
			this.ResolutionGroup.TabIndex = 3;
			this.ResolutionGroup.TabStop = false;
			this.ResolutionGroup.Text = "IPアドレス->ドメイン解決";
			this.ReverseResolutionCheckBox.Location = new System.Drawing.Point(10, 20);
			this.ReverseResolutionCheckBox.Name = "ReverseResolutionCheckBox";
			this.ReverseResolutionCheckBox.Size = new System.Drawing.Size(470, 20);
			this.ReverseResolutionCheckBox.TabIndex = 0;
			this.ReverseResolutionCheckBox.Text = "すべての要素のアドレス解決を行う";
			this.ReverseResolutionOnlyForNodeCheckBox.Location = new System.Drawing.Point(10, 44);
			this.ReverseResolutionOnlyForNodeCheckBox.Name = "ReverseResolutionOnlyForNodeCheckBox";
			this.ReverseResolutionOnlyForNodeCheckBox.Size = new System.Drawing.Size(470, 20);
			this.ReverseResolutionOnlyForNodeCheckBox.TabIndex = 1;
			this.ReverseResolutionOnlyForNodeCheckBox.Text = "ノード要素のみアドレス解決を行う";
			this.ReverseResolutionOnlyForKeyCheckBox.Location = new System.Drawing.Point(10, 68);
			this.ReverseResolutionOnlyForKeyCheckBox.Name = "ReverseResolutionOnlyForKeyCheckBox";
			this.ReverseResolutionOnlyForKeyCheckBox.Size = new System.Drawing.Size(470, 20);
			this.ReverseResolutionOnlyForKeyCheckBox.TabIndex = 2;
			this.ReverseResolutionOnlyForKeyCheckBox.Text = "キー要素のみアドレス解決を行う";
			// 
			// OKButton, CancelButton_
			// 
			this.OKButton.Location = new System.Drawing.Point(352, 486);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(75, 23);
			this.OKButton.TabIndex = 4;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			this.CancelButton_.Location = new System.Drawing.Point(433, 486);
			this.CancelButton_.Name = "CancelButton";
			this.CancelButton_.Size = new System.Drawing.Size(75, 23);
			this.CancelButton_.TabIndex = 5;
			this.CancelButton_.Text = "キャンセル";
			this.CancelButton_.UseVisualStyleBackColor = true;
			this.CancelButton_.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// SettingsControl
			// 
			this.AcceptButton = this.OKButton;
			this.CancelButton = this.CancelButton_;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(520, 520);
			this.Controls.Add(this.ConnectionGroup);
			this.Controls.Add(this.SearchGroup);
			this.Controls.Add(this.DataGroup);
			this.Controls.Add(this.ResolutionGroup);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.CancelButton_);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsControl";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "環境設定";
			((System.ComponentModel.ISupportInitialize)(this.PortNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.LineSpeedNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ConnectionsNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.KeywordList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ClusterList)).EndInit();
			this.ConnectionGroup.ResumeLayout(false);
			this.SearchGroup.ResumeLayout(false);
			this.DataGroup.ResumeLayout(false);
			this.DataGroup.PerformLayout();
			this.ResolutionGroup.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.GroupBox ConnectionGroup;
		private System.Windows.Forms.Label PortLabel;
		private System.Windows.Forms.NumericUpDown PortNumericUpDown;
		private System.Windows.Forms.CheckBox UPnPCheckBox;
		private System.Windows.Forms.Label LineSpeedLabel;
		private System.Windows.Forms.NumericUpDown LineSpeedNumericUpDown;
		private System.Windows.Forms.Label ConnectionsLabel;
		private System.Windows.Forms.NumericUpDown ConnectionsNumericUpDown;
		private System.Windows.Forms.GroupBox SearchGroup;
		private System.Windows.Forms.DataGridView KeywordList;
		private System.Windows.Forms.DataGridViewCheckBoxColumn KeywordList_Enable;
		private System.Windows.Forms.DataGridViewTextBoxColumn KeywordList_Keywords;
		private System.Windows.Forms.DataGridView ClusterList;
		private System.Windows.Forms.DataGridViewTextBoxColumn ClusterList_ClusterWord;
		private System.Windows.Forms.Label ClusterWordLabel;
		private System.Windows.Forms.ComboBox ClusterWord1ComboBox;
		private System.Windows.Forms.ComboBox ClusterWord2ComboBox;
		private System.Windows.Forms.ComboBox ClusterWord3ComboBox;
		private System.Windows.Forms.GroupBox DataGroup;
		private System.Windows.Forms.Label DataFolderLabel;
		private System.Windows.Forms.TextBox DataFolderTextBox;
		private System.Windows.Forms.GroupBox ResolutionGroup;
		private System.Windows.Forms.CheckBox ReverseResolutionCheckBox;
		private System.Windows.Forms.CheckBox ReverseResolutionOnlyForNodeCheckBox;
		private System.Windows.Forms.CheckBox ReverseResolutionOnlyForKeyCheckBox;
		private System.Windows.Forms.Button OKButton;
		/// <summary>
		/// The name carries a trailing underscore because Form already has a CancelButton property,
		/// and that property is set to this button.
		/// </summary>
		private System.Windows.Forms.Button CancelButton_;

		#endregion
	}
}

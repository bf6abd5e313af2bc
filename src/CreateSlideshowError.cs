/*
 * Shows a choice after slideshow creation hits picture errors. The constructor sorts each
 * PictureError into a missing-file section or an unreadable-file section and fills a read-only
 * text box with them. continueButton_Click then turns the chosen radio button into a DialogResult.
 * The designer stores resource keys as captions, and these are replaced with localized text
 * through SlideshowModule.LRZ once the controls exist. Esc and the Cancel button close the form
 * with DialogResult.Cancel, and Enter runs the Continue handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Sony.Vegas.Slideshow
{
    class CreateSlideshowError : Form
    {
        private IContainer components;
        private TextBox filesTextBox;
        private Label createSlideshowErrorDescription;
        private RadioButton removeRadioButton;
        private RadioButton replaceRadioButton;
        private Button continueButton;
        private Button cancelButton;


        /// <summary>
        /// With an empty list the text box holds only a line break, which the final AppendLine adds
        /// even when the second section is empty.
        /// </summary>
        internal CreateSlideshowError()
            : this(new List<PictureError>())
        {
        }

        internal CreateSlideshowError(IList<PictureError> errors)
        {
            // InitializeComponent must run before InitializeStrings and the text box assignment,
            // because both use the controls it creates.
            InitializeComponent();
            CenterToParent();
            InitializeStrings();

            StringBuilder fileNotFoundBuilder = new StringBuilder();
            StringBuilder couldNotReadBuilder = new StringBuilder();
            // A section's header is added only while its builder is still empty. For example,
            // missing files a and b plus unreadable file c give the not-found header, tab-indented
            // a and b, the could-not-read header, then tab-indented c. Codes other than these two
            // are skipped.
            foreach (PictureError error in errors)
            {
                switch (error.Code)
                {
                    case PictureErrorCode.FileNotFound:
                        if (string.Empty == fileNotFoundBuilder.ToString())
                        {
                            fileNotFoundBuilder.AppendLine(SlideshowModule.LRZ("pictureNotFoundError"));
                        }
                        fileNotFoundBuilder.AppendLine(string.Format("\t{0}", error.Path));
                        break;
                    case PictureErrorCode.CouldNotRead:
                        if (string.Empty == couldNotReadBuilder.ToString())
                        {
                            couldNotReadBuilder.AppendLine(SlideshowModule.LRZ("couldNotReadPictureError"));
                        }
                        couldNotReadBuilder.AppendLine(string.Format("\t{0}", error.Path));
                        break;
                }
            }
            // Unreadable files always follow missing ones, whatever their order in errors.
            fileNotFoundBuilder.AppendLine(couldNotReadBuilder.ToString());
            filesTextBox.Text = fileNotFoundBuilder.ToString();
        }

        void InitializeStrings()
        {
            Text = LRZ(Text);
            createSlideshowErrorDescription.Text = LRZ(createSlideshowErrorDescription.Text);
            replaceRadioButton.Text = LRZ(replaceRadioButton.Text);
            removeRadioButton.Text = LRZ(removeRadioButton.Text);
            continueButton.Text = LRZ(continueButton.Text);
            cancelButton.Text = LRZ(cancelButton.Text);
        }

        /// <summary>
        /// Remove, checked by default, yields Retry and Replace yields Ignore; if neither is
        /// checked the result is Cancel.
        /// </summary>
        private void continueButton_Click(object sender, EventArgs e)
        {
            if (removeRadioButton.Checked)
            {
                this.DialogResult = DialogResult.Retry;
            }
            else if (replaceRadioButton.Checked)
            {
                this.DialogResult = DialogResult.Ignore;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
            this.Close();
        }

        private static string LRZ(string rezID)
        {
            return SlideshowModule.LRZ(rezID);
        }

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.filesTextBox = new System.Windows.Forms.TextBox();
            this.createSlideshowErrorDescription = new System.Windows.Forms.Label();
            this.removeRadioButton = new System.Windows.Forms.RadioButton();
            this.replaceRadioButton = new System.Windows.Forms.RadioButton();
            this.continueButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // filesTextBox
            // 
            this.filesTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filesTextBox.Location = new System.Drawing.Point(12, 129);
            this.filesTextBox.Multiline = true;
            this.filesTextBox.Name = "filesTextBox";
            this.filesTextBox.ReadOnly = true;
            this.filesTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.filesTextBox.Size = new System.Drawing.Size(494, 167);
            this.filesTextBox.TabIndex = 5;
            // 
            // createSlideshowErrorDescription
            // 
            this.createSlideshowErrorDescription.AutoSize = true;
            this.createSlideshowErrorDescription.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.createSlideshowErrorDescription.Location = new System.Drawing.Point(12, 9);
            this.createSlideshowErrorDescription.Name = "createSlideshowErrorDescription";
            this.createSlideshowErrorDescription.Size = new System.Drawing.Size(160, 13);
            this.createSlideshowErrorDescription.TabIndex = 2;
            this.createSlideshowErrorDescription.Text = "createSlideshowErrorDescription";
            // 
            // removeRadioButton
            // 
            this.removeRadioButton.AutoSize = true;
            this.removeRadioButton.Checked = true;
            this.removeRadioButton.Location = new System.Drawing.Point(37, 28);
            this.removeRadioButton.Name = "removeRadioButton";
            this.removeRadioButton.Size = new System.Drawing.Size(193, 17);
            this.removeRadioButton.TabIndex = 1;
            this.removeRadioButton.TabStop = true;
            this.removeRadioButton.Text = "createSlideshowErrorRadioRemove";
            this.removeRadioButton.UseVisualStyleBackColor = true;
            // 
            // replaceRadioButton
            // 
            this.replaceRadioButton.AutoSize = true;
            this.replaceRadioButton.Location = new System.Drawing.Point(37, 51);
            this.replaceRadioButton.Name = "replaceRadioButton";
            this.replaceRadioButton.Size = new System.Drawing.Size(193, 17);
            this.replaceRadioButton.TabIndex = 2;
            this.replaceRadioButton.Text = "createSlideshowErrorRadioReplace";
            this.replaceRadioButton.UseVisualStyleBackColor = true;
            // 
            // continueButton
            // 
            this.continueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.continueButton.Location = new System.Drawing.Point(350, 100);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(75, 23);
            this.continueButton.TabIndex = 3;
            this.continueButton.Text = "createSlideshowErrorButtonContinue";
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(431, 100);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "createSlideshowErrorButtonCancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // CreateSlideshowError
            // 
            this.AcceptButton = this.continueButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(518, 308);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.replaceRadioButton);
            this.Controls.Add(this.removeRadioButton);
            this.Controls.Add(this.createSlideshowErrorDescription);
            this.Controls.Add(this.filesTextBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(454, 288);
            this.Name = "CreateSlideshowError";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "slideshowTitle";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using Resco.Audio;
using Resco.Controls.CommonControls;
using Resco.Drawing;
using Resco.UIElements;
using AlvaTix.Controllers;
using AlvaTix.DomainObjects.Attributes;

namespace AlvaTix.Views.AttributeViews
{
    /// <summary>
    /// Records, plays and erases the wav file of one audio attribute. The state runs NoRecording →
    /// Recording → Recorded, and Recorded ↔ Playing.
    /// </summary>
    public class AudioView : AAttributeView
    {
        private const string BACKUP_AUDIO_EXTENSION = ".bac";
        private const string WAV_AUDIO_EXTENSION = ".wav";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Timer _timer;

        private Resco.UIElements.Controls.UIElementPanelControl _uiElementPanelControl;
        private Resco.UIElements.UIButton _btnPlay;
        private Resco.UIElements.UIButton _btnStop;
        private Resco.UIElements.UIButton _btnRecord;
        private Resco.UIElements.UITextBox _textBox;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudioView));
			this._timer = new System.Windows.Forms.Timer();
			this._uiElementPanelControl = new Resco.UIElements.Controls.UIElementPanelControl();
			this._btnStop = new Resco.UIElements.UIButton();
			this._btnRecord = new Resco.UIElements.UIButton();
			this._btnPlay = new Resco.UIElements.UIButton();
			this._textBox = new Resco.UIElements.UITextBox();
			this._uiElementPanelControl.SuspendElementLayout();
			this.SuspendLayout();
			// 
			// _timer
			// 
			this._timer.Interval = 1000;
			// 
			// _uiElementPanelControl
			// 
			this._uiElementPanelControl.Children.Add(this._btnStop);
			this._uiElementPanelControl.Children.Add(this._btnRecord);
			this._uiElementPanelControl.Children.Add(this._btnPlay);
			this._uiElementPanelControl.Children.Add(this._textBox);
			this._uiElementPanelControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._uiElementPanelControl.Name = "_uiElementPanelControl";
			this._uiElementPanelControl.Size = new System.Drawing.Size(240, 320);
			this._uiElementPanelControl.TabIndex = 4;
			// 
			// _btnStop
			// 
			this._btnStop.BackColor = System.Drawing.Color.Transparent;
			this._btnStop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_btnStop.BackgroundImage")));
			this._btnStop.BorderThickness = -1;
			this._btnStop.DisabledBackground.Image = ((System.Drawing.Image)(resources.GetObject("_btnStop.DisabledBackground.Image")));
			this._btnStop.FocusedBackground.BorderThickness = -1;
			this._btnStop.Layout = new Resco.UIElements.ElementLayout(Resco.UIElements.HAlignment.Left, Resco.UIElements.VAlignment.Top, 82, 92, 82, 149, 76, 79);
			this._btnStop.Name = "_btnStop";
			this._btnStop.PressedBackground.Image = ((System.Drawing.Image)(resources.GetObject("_btnStop.PressedBackground.Image")));
			this._btnStop.TabIndex = 2;
			this._btnStop.Click += new Resco.UIElements.UIMouseEventHandler(this.btnStop_Click);
			// 
			// _btnRecord
			// 
			this._btnRecord.BackColor = System.Drawing.Color.Transparent;
			this._btnRecord.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_btnRecord.BackgroundImage")));
			this._btnRecord.BorderThickness = -1;
			this._btnRecord.DisabledBackground.Image = ((System.Drawing.Image)(resources.GetObject("_btnRecord.DisabledBackground.Image")));
			this._btnRecord.FocusedBackground.BorderThickness = -1;
			this._btnRecord.Layout = new Resco.UIElements.ElementLayout(Resco.UIElements.HAlignment.Left, Resco.UIElements.VAlignment.Top, 0, 92, 163, 149, 77, 79);
			this._btnRecord.Name = "_btnRecord";
			this._btnRecord.PressedBackground.Image = ((System.Drawing.Image)(resources.GetObject("_btnRecord.PressedBackground.Image")));
			this._btnRecord.TabIndex = 1;
			this._btnRecord.Click += new Resco.UIElements.UIMouseEventHandler(this.btnRecord_Click);
			// 
			// _btnPlay
			// 
			this._btnPlay.BackColor = System.Drawing.Color.Transparent;
			this._btnPlay.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_btnPlay.BackgroundImage")));
			this._btnPlay.BorderThickness = -1;
			this._btnPlay.DisabledBackground.Image = ((System.Drawing.Image)(resources.GetObject("_btnPlay.DisabledBackground.Image")));
			this._btnPlay.FocusedBackground.BorderThickness = -1;
			this._btnPlay.Layout = new Resco.UIElements.ElementLayout(Resco.UIElements.HAlignment.Left, Resco.UIElements.VAlignment.Top, 163, 92, 0, 149, 77, 79);
			this._btnPlay.Name = "_btnPlay";
			this._btnPlay.PressedBackground.Image = ((System.Drawing.Image)(resources.GetObject("_btnPlay.PressedBackground.Image")));
			this._btnPlay.TabIndex = 3;
			this._btnPlay.Click += new Resco.UIElements.UIMouseEventHandler(this.btnPlay_Click);
			// 
			// _textBox
			// 
			this._textBox.BorderThickness = 3;
			this._textBox.Font = new System.Drawing.Font("Calibri", 24F, System.Drawing.FontStyle.Bold);
			this._textBox.IsFocusable = false;
			this._textBox.Layout = new Resco.UIElements.ElementLayout(Resco.UIElements.HAlignment.Left, Resco.UIElements.VAlignment.Top, 26, 186, 23, 78, 191, 56);
			this._textBox.Name = "_textBox";
			this._textBox.ReadOnly = true;
			this._textBox.TabIndex = 4;
			this._textBox.Text = "00:00";
			this._textBox.TextAlignment = Resco.Drawing.Alignment.MiddleCenter;
			this._textBox.TextSelectionMode = Resco.UIElements.UITextBoxSelectionMode.None;
			// 
			// AudioView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this._uiElementPanelControl);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "AudioView";
			this.Text = "Audio";
			this.Controls.SetChildIndex(this._uiElementPanelControl, 0);
			this.Controls.SetChildIndex(this._titleBar, 0);
			this.Controls.SetChildIndex(this._mainBar, 0);
			this.Controls.SetChildIndex(this._menuBar, 0);
			this._uiElementPanelControl.ResumeElementLayout(false);
			this.ResumeLayout(false);
        }

        #endregion

        private readonly Bitmap _recordDefaultImage = Properties.Resources.AudioView_RecordIcon_RecordDefault;
        private readonly Bitmap _recordDisabledImage = Properties.Resources.AudioView_RecordIcon_RecordDisabled;
        private readonly Bitmap _recordSelectedImage = Properties.Resources.AudioView_RecordIcon_RecordSelected;
        private readonly Bitmap _trashDefaultImage = Properties.Resources.AudioView_RecordIcon_TrashDefault;
        private readonly Bitmap _trashDisabledImage = Properties.Resources.AudioView_RecordIcon_TrashDisabled;
        private readonly Bitmap _trashSelectedImage = Properties.Resources.AudioView_RecordIcon_TrashSelected;

        /// <summary>
        /// Reached only through Instance, so one view and its backup path serve every attribute in
        /// turn.
        /// </summary>
        private AudioView()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // Contruct audio recorder and player objects
            _recorder = new AudioRecorder();
            _player = new AudioPlayer(false);
            // When playback ends on its own, this moves Playing back to Recorded and stops the
            // timer.
            _player.AsyncCompleted += (sender, args) => StopPlayingOrRecording();

            //Avoid dotted line around buttons
            _btnPlay.IsFocusable = false;
            _btnRecord.IsFocusable = false;
            _btnStop.IsFocusable = false;

            // The timer interval is 1000 ms, so Time counts seconds.
            _timer.Tick += (sender, args) => Time++;

            State = RecordingState.NoRecording;
        }
    
        private readonly AudioRecorder _recorder; // records into file
        private readonly AudioPlayer _player; // plays wav from file

        private AudioAttribute _attribute;

        private string _newWavFilePath;
        private string _backupFilePath = string.Empty;

        private RecordingState _state;
        private int _time;

        /// <summary>
        /// Buttons and images are set from the incoming value before _state changes. Recording and
        /// Playing keep the record button's current images.
        /// </summary>
        private RecordingState State
        {
            get { return _state; }
            set
            {
                EnableButtonsForState(value);
                UpdateButtonImagesForState(value);
                _state = value;
            }
        }

        private int Time
        {
            get { return _time; }
            set
            {
                _time = value;
                SyncTimeText();
            }
        }

        public static AudioView Instance
        {
            get { return _instance ?? (_instance = new AudioView()); }
        }

        /// <summary>
        /// Attribute for drawing title etc.
        /// </summary>
        public AudioAttribute Attribute
        {
            set
            {
                _attribute = value;
                Result = _attribute.Result;
                _itemTitle.Text = _attribute.Title;
                if (_attribute.CompleteStatus == CompleteStatus.Complete)
                {
                    // A completed attribute reopens its saved file under SaveLocation. Otherwise a
                    // new timestamped name is prepared and nothing exists on disk yet.
                    _newWavFilePath = _attribute.SaveLocation + _attribute.Result;
                    State = RecordingState.Recorded;
                }
                else
                {
                    _newWavFilePath = _attribute.SaveLocation + Filename;
                    State = RecordingState.NoRecording;
                    Time = 0;
                }
            }
        }

        private string Filename
        {
            get
            {
                // Each read builds a new timestamp, so every recording start gets a fresh file
                // name.
                return _attribute.Title + "_" + Common.FormatCurrentTime() + WAV_AUDIO_EXTENSION;
            }
        }

        private string Result { get; set; }

        private void SyncTimeText()
        {
            // Shows minutes and seconds: 125 s gives "02:05". Beyond 99 minutes the minutes take
            // three digits.
            _textBox.Text = (_time / 60).ToString("00") + ":" + (_time % 60).ToString("00");
        }

        private void EnableButtonsForState(RecordingState recordingState)
        {
            switch (recordingState)
            {
                case RecordingState.Recording:
                case RecordingState.Playing:
                    _btnPlay.Enabled = false;
                    _btnRecord.Enabled = false;
                    _btnStop.Enabled = true;
                    // While recording or playing, the bar items are disabled, so the view cannot
                    // be left until Stop.
                    _itemRight.Enabled = false;
                    _itemLeft.Enabled = false;
                    _itemMiddle.Enabled = false;
                    break;
                case RecordingState.Recorded:
                    _btnPlay.Enabled = true;
                    _btnRecord.Enabled = true;
                    _btnStop.Enabled = false;
                    _itemRight.Enabled = true;
                    _itemLeft.Enabled = true;
                    _itemMiddle.Enabled = true;
                    break;
                case RecordingState.NoRecording:
                    _btnPlay.Enabled = false;
                    _btnRecord.Enabled = true;
                    _btnStop.Enabled = false;
                    _itemRight.Enabled = true;
                    _itemLeft.Enabled = true;
                    _itemMiddle.Enabled = true;
                    break;
            }
        }

        private void UpdateButtonImagesForState(RecordingState recordingState)
        {
            switch (recordingState)
            {
                case RecordingState.NoRecording:
                    _btnRecord.BackgroundImage = _recordDefaultImage;
                    _btnRecord.PressedBackground.Image = _recordSelectedImage;
                    _btnRecord.DisabledBackground.Image = _recordDisabledImage;
                    break;
                case RecordingState.Recorded:
                    _btnRecord.BackgroundImage = _trashDefaultImage;
                    _btnRecord.PressedBackground.Image = _trashSelectedImage;
                    _btnRecord.DisabledBackground.Image = _trashDisabledImage;
                    break;
            }
        }

        protected override void mainBar_Click(object sender, EventArgs e)
        {
            var buttonIndex = (MainBarButtons)(sender as ToolbarControl).SelectedIndex;
            switch (buttonIndex)
            {
                case MainBarButtons.Left:
                    // Stopping and finalising run before the base handler, so Result is set by the
                    // time the base handles the button.
                    StopPlayingOrRecording();
                    break;
                case MainBarButtons.Right:
                    FinaliseCurrentRecording();
                    break;
            }
            base.mainBar_Click(sender, e);
        }

        protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            // A key equal to the last one stored is ignored. Start and stop store Enter, so one
            // press cannot trigger twice.
            if (e.KeyCode != GardeNoController.Instance.LastKey)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Action depends on state
                    switch (State)
                    {
                        case RecordingState.Recording:
                        case RecordingState.Playing:
                            StopPlayingOrRecording();
                            //Stop from being triggered twice by each button press
                            GardeNoController.Instance.LastKey = e.KeyCode;
                            break;
                        case RecordingState.Recorded:
                            FinaliseCurrentRecording();
                            break;
                        case RecordingState.NoRecording:
                            StartRecording();
                            //Stop from being triggered twice by each button press
                            GardeNoController.Instance.LastKey = e.KeyCode;
                            break;
                    }
                }
            }

            base.BaseView_KeyDown(sender, e);
        }

        private void FinaliseCurrentRecording()
        {
            StopPlayingOrRecording();
            // After an erase the state is NoRecording, and Result keeps the empty value
            // RemoveNewWav gave it.
            if (_state != RecordingState.NoRecording)
                SetResult(_newWavFilePath);
        }

        private void SetResult(string filePath)
        {
            Result = System.IO.Path.GetFileName(filePath);
        }

        private void btnPlay_Click(object sender, UIMouseEventArgs e)
        {
            try
            {
                // State goes to Playing before Open. A failure then goes through
                // StopPlayingOrRecording back to Recorded.
                State = RecordingState.Playing;
                _player.Open(_newWavFilePath);
                _player.Play();
                ResetTime();
                _timer.Enabled = true;
            }
            catch (AudioException exception)
            {
                DealWithPlayingException(exception);
            }
            catch (NotSupportedException exception)
            {
                DealWithPlayingException(exception);
            }
        }
        private void DealWithPlayingException(Exception ex)
        {
            Logger.Log("Failed to play audio recording", ex);
            Common.ShowMessageBox("Failed to play audio recording");
            StopPlayingOrRecording();
        }

        private void btnRecord_Click(object sender, UIMouseEventArgs e)
        {
            switch (State)
            {
                case RecordingState.NoRecording:
                    StartRecording();
                    break;
                case RecordingState.Recorded:
                    EraseRecording();
                    break;
            }
        }

        private void btnStop_Click(object sender, UIMouseEventArgs e)
        {
            StopPlayingOrRecording();
        }

        private void EraseRecording()
        {
            // Backing up first moves the attribute's saved file to .bac, so RemoveNewWav cannot
            // destroy it. AbortUpdate can still restore it.
            BackupOriginal();
            RemoveNewWav();
            ResetTime();
            ResetState();
        }

        private void ResetState()
        {
            State = RecordingState.NoRecording;
        }

        private void ResetTime()
        {
            Time = 0;
        }

        private void StartRecording()
        {
            try
            {
                State = RecordingState.Recording;
                // Must run before the path is replaced below, because BackupOriginal compares the
                // current path with the attribute's saved file.
                BackupOriginal();
                _newWavFilePath = _attribute.SaveLocation + Filename;
                _recorder.Open(_newWavFilePath);
                _recorder.Record();
                _btnStop.Enabled = true;
                Time = 0;
                _timer.Enabled = true;
            }
            catch (Exception)
            {
                Common.ShowMessageBox("Failed to start audio recording.");
                // Any backup made above stays on disk. AbortUpdate restores it, or SetDomObjResult
                // removes it.
                _recorder.Close();
                ResetState();
            }
        }

        private void StopPlayingOrRecording()
        {
            switch (State)
            {
                case RecordingState.Recording:
                case RecordingState.Playing:
                    // Both are closed whatever the state, since the state alone says which one is
                    // open.
                    _recorder.Close();
                    _player.Close();
                    _timer.Enabled = false;
                    State = RecordingState.Recorded;
                    break;
            }
        }

        public void SetDomObjResult(AudioAttribute audioAttribute)
        {
            // Commits the edit: the attribute takes the new file name, and the backup is deleted,
            // so the original can no longer be restored.
            _attribute.Result = Result;
            RemoveBackupWav();
        }

        private void RemoveBackupWav()
        {
            if (IsBackupFileSet())
            {
                System.IO.File.Delete(_backupFilePath);
                ResetBackupPath();
            }
        }

        public override void AbortUpdate()
        {
            // The attribute's own recording, opened and left unchanged (so not backed up), is kept.
            if (IsBackupFileSet() || _newWavFilePath != _attribute.ResultFilePath)
                RemoveNewWav();
            // File.Move throws when the target exists, so the new recording is deleted before the
            // original is moved back.
            RestoreBackupWav();
        }

        private void BackupOriginal()
        {
            // An existing backup is never overwritten. Only the first erase or re-record in an
            // edit moves the original.
            if (System.IO.File.Exists(_backupFilePath))
                return;

            // Only the attribute's own saved recording is backed up. Recordings made during this
            // edit are not.
            if (_attribute.Result != null && _newWavFilePath == _attribute.ResultFilePath && System.IO.File.Exists(_newWavFilePath))
            {
                _backupFilePath = _newWavFilePath + BACKUP_AUDIO_EXTENSION;
                System.IO.File.Move(_newWavFilePath, _backupFilePath);
            }
        }

        private void RemoveNewWav()
        {
            // File.Delete throws on an empty path, hence the guard. Result follows the cleared
            // path either way.
            if(! String.IsNullOrEmpty(_newWavFilePath))
            {
                System.IO.File.Delete(_newWavFilePath);
                _newWavFilePath = String.Empty;
            }
            Result = _newWavFilePath;
        }

        private void RestoreBackupWav()
        {
            if (IsBackupFileSet())
            {
                // Moves the file back to the name it was backed up from.
                System.IO.File.Move(_backupFilePath, _attribute.ResultFilePath);
                ResetBackupPath();
            }
        }

        private bool IsBackupFileSet()
        {
            return !String.IsNullOrEmpty(_backupFilePath);
        }

        private void ResetBackupPath()
        {
            _backupFilePath = String.Empty;
        }

        private enum RecordingState { NoRecording, Recording, Recorded, Playing }

        private static AudioView _instance;
    }
}

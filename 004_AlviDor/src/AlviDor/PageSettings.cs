/*
 * Modal dialog for print margins, rotation and orientation that exchanges values through public
 * fields. The caller sets the fields before ShowDialog, OnLoad copies them into the six
 * NumericUpDown inputs, and the OK click copies the inputs back. Cancel leaves the fields as they
 * were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlviDor.Print
{
    /// <summary>
    /// 打印设置：边距(上、下、左、右)、旋转角度、方向
    /// </summary>
    public class PageSettings : Form
    {
        public int top;
        public int bottom;
        public int left;
        public int right;
        public int rotate;
        public int direction;

        /// <summary>
        /// The index order matches labels and the order used in OnLoad: top, bottom, left, right,
        /// rotate, direction.
        /// </summary>
        private readonly NumericUpDown[] inputs = new NumericUpDown[6];

        public PageSettings()
        {
            string[] labels = { "Top", "Bottom", "Left", "Right", "Rotate", "Direction (0 portrait, 1 landscape)" };
            for (int i = 0; i < inputs.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(12, 15 + 30 * i), Size = new Size(220, 20) });
                // Every input starts with a range of 0 to 1000 and whole-number steps.
                inputs[i] = new NumericUpDown { Location = new Point(240, 12 + 30 * i), Size = new Size(80, 20), Maximum = 1000 };
                Controls.Add(inputs[i]);
            }
            inputs[4].Maximum = 270;
            // The arrows step by 90 from 0 to 270, but typing can still enter any whole number in
            // that range.
            inputs[4].Increment = 90;
            // Direction is limited to 0 or 1, matching the label.
            inputs[5].Maximum = 1;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(160, 200) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(245, 200) };
            ok.Click += (sender, e) =>
            {
                top = (int)inputs[0].Value;
                bottom = (int)inputs[1].Value;
                left = (int)inputs[2].Value;
                right = (int)inputs[3].Value;
                rotate = (int)inputs[4].Value;
                direction = (int)inputs[5].Value;
            };
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter triggers OK and Esc triggers Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(335, 240);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Print settings";
        }

        protected override void OnLoad(EventArgs e)
        {
            int[] values = { top, bottom, left, right, rotate, direction };
            for (int i = 0; i < inputs.Length; i++)
            {
                // Setting Value outside an input's range throws ArgumentOutOfRangeException, so
                // the fields must already fit; for example, a rotate of 360 fails here.
                inputs[i].Value = values[i];
            }
            base.OnLoad(e);
        }
    }
}

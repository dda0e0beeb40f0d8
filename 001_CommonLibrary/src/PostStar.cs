/*
 * Star-rating web control laid out as a one-row table, with the Comment text in the first cell and
 * the star widgets in the second. The second cell holds divBg, which contains a five-item list and
 * divCur, and divCur in turn holds divChange. SetStar and PrepareControlForRender reach these by
 * fixed child indexes. At render time each list item gets hover scripts that widen divChange by
 * 16px per star and a click that posts back its star number. RaisePostBackEvent turns that into
 * PostScore, stores the score and locks the stars.
 */
#region namespace

using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

#endregion

namespace CommonLibrary
{
    public class PostStar : WebControl, IPostBackEventHandler, INamingContainer
    {
        #region Event

        /// <summary>
        /// The private backing event is exposed only through the explicit add and remove accessors
        /// of PostScore.
        /// </summary>
        private event EventHandler<StarEventArgs> _postScore;
        public event EventHandler<StarEventArgs> PostScore
        {
            add { _postScore += value; }
            remove { _postScore -= value; }
        }

        /// <summary>
        /// Handlers run while IsChange is still true; afterwards the score is kept and the stars
        /// switch to read-only and show it, on this and later requests.
        /// </summary>
        private void OnPostScore(object sender, StarEventArgs e)
        {
            if (null != _postScore) _postScore(sender, e);
            IsChange = false;
            Score = e.Score;
            SetStar(e.Score);

        }

        #endregion

        #region Properties
        [DefaultValue(0)]
        public Int32 Score
        {
            get
            {
                Object obj = this.ViewState["Score"];
                // 0 when unset, which CreateChildControls treats as no score posted yet.
                return (obj == null) ? 0 : Convert.ToInt32(obj);
            }
            internal set { this.ViewState["Score"] = value; }
        }

        public float DefaultScore
        {
            get
            {
                Object obj = this.ViewState["DefaultScore"];
                // -1 when unset, meaning no default. The stored value is read back through
                // Convert.ToInt32, so it comes out rounded to a whole number.
                return (obj == null) ? -1 : Convert.ToInt32(obj);
            }
            set { this.ViewState["DefaultScore"] = value; }
        }

        public Boolean IsChange
        {
            get
            {
                Object obj = this.ViewState["IsChange"];
                // Unset counts as true, so a fresh control accepts ratings until a score has been
                // posted.
                return (obj == null) || Convert.ToBoolean(obj);
            }
            set { this.ViewState["IsChange"] = value; }
        }

        public String Comment
        {
            get
            {
                Object obj = this.ViewState["Comment"];
                // The comment is placed into the first cell as its Text, so it is written as raw
                // HTML.
                return (obj == null) ? string.Empty : Convert.ToString(obj);
            }
            set { this.ViewState["Comment"] = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The posted score, or else the default score, is applied only after the hierarchy exists,
        /// because SetStar indexes into it.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            CreateControlHierarchy();
            // A posted score takes priority over DefaultScore, and a DefaultScore of 0 still runs
            // SetStar, giving a width of 0px.
            if (this.Score > 0)
            {
                SetStar(this.Score);
            }
            else if (this.DefaultScore >= 0)
            {
                SetStar(this.DefaultScore);
            }
        }
        protected virtual void CreateControlHierarchy()
        {
            // The two cells are added in order, so Cells[1] is the star cell that SetStar and
            // PrepareControlForRender look up.
            Table t = new Table();
            TableRow r = new TableRow();
            t.Rows.Add(r);

            TableCell c = new TableCell();
            this.CreateComment(c);
            r.Cells.Add(c);

            c = new TableCell();
            this.CreateStars(c);
            r.Cells.Add(c);

            this.Controls.Add(t);
        }

        private void CreateComment(TableCell cell)
        {
            cell.Text = Comment;
        }

        private void CreateStars(TableCell cell)
        {
            string starPath = "images/stars.gif";

            // The nesting order matters: divBg.Controls[0] is the list, divBg.Controls[1] is
            // divCur and divCur.Controls[0] is divChange, and later code casts by exactly these
            // indexes.
            Panel divBg = CreateBackPanel(starPath);
            cell.Controls.Add(divBg);

            Panel divCur = CreateCurrentPanel(starPath);

            Panel divChange = CreateChangePanel(starPath);

            HtmlGenericControl ul = CreateList();
            divBg.Controls.Add(ul);
            divBg.Controls.Add(divCur);
            divCur.Controls.Add(divChange);
        }
        private void RegisterCSS()
        {
            string cssPath = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "ControlLibrary.CSS.star.css");

            HtmlLink l = new HtmlLink();
            l.Href = cssPath;
            l.Attributes.Add("rel", "stylesheet");
            l.Attributes.Add("type", "text/css");

            this.Page.Header.Controls.Add(l);
        }
        private Panel CreateBackPanel(String starPath)
        {
            Panel p = new Panel();
            p.ID = "divBg";
            p.Style.Add(HtmlTextWriterStyle.BackgroundImage, starPath);
            p.CssClass = "stars";

            return p;
        }

        private Panel CreateCurrentPanel(String starPath)
        {
            Panel p = new Panel();
            p.ID = "divCur";

            p.Style.Add(HtmlTextWriterStyle.BackgroundImage, starPath);
            p.CssClass = "current";

            return p;
        }

        private Panel CreateChangePanel(String starPath)
        {
            Panel p = new Panel();
            p.ID = "divChange";

            p.Style.Add(HtmlTextWriterStyle.BackgroundImage, starPath);
            p.CssClass = "change";

            return p;
        }

        private HtmlGenericControl CreateList()
        {
            HtmlGenericControl ul = new HtmlGenericControl("ul");
            ul.ID = "ulist";
            ul.Attributes.Add("class", "ulist");
            // Five items carry value attributes 1 to 5, one per star.
            for (int i = 0; i < 5; i++)
            {
                HtmlGenericControl li = new HtmlGenericControl("li");
                li.Attributes.Add("value", (i + 1).ToString());

                ul.Controls.Add(li);
            }
            return ul;
        }

        public void RaisePostBackEvent(string args)
        {
            if (!string.IsNullOrEmpty(args))
            {
                this.EnsureChildControls();
                StarEventArgs e = new StarEventArgs();
                // Convert.ToInt32 throws on a non-numeric argument; the stars' own click scripts
                // only send 1 to 5.
                e.Score = Convert.ToInt32(args);
                OnPostScore(this, e);
            }
        }

        public void SetStar(float score)
        {
            this.EnsureChildControls();
            TableCell cell = ((Table)this.Controls[0]).Rows[0].Cells[1];

            Panel divCur = (Panel)cell.Controls[0].Controls[1];
            // The width is 16px per star, so a score of 3 gives 48px, matching the widths the
            // hover scripts set.
            divCur.Style.Add("width", (Convert.ToInt32(score) * 16) + "px");

            Panel divChange = (Panel)divCur.Controls[0];
            // Once IsChange is false, the hover layer and the clickable list are hidden and only
            // divCur shows the stored score.
            divChange.Style.Add("display", IsChange ? "" : "none");
            HtmlGenericControl ulist = (HtmlGenericControl)cell.Controls[0].Controls[0];
            ulist.Style.Add("display", IsChange ? "" : "none");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Scripts are attached at render time because they embed divChange.ClientID and a
            // postback reference to this control.
            this.PrepareControlForRender();
            base.Render(writer);
        }

        private void PrepareControlForRender()
        {
            // Without a built hierarchy there is nothing to wire up, so the index casts below are
            // skipped.
            if (this.Controls.Count < 1)
                return;

            Table t = (Table)this.Controls[0];
            t.CellSpacing = 0;
            t.CellPadding = 0;

            TableCell cell = t.Rows[0].Cells[1];

            Panel divCur = (Panel)cell.Controls[0].Controls[1];
            Panel divChange = (Panel)divCur.Controls[0];
            HtmlGenericControl ulist = (HtmlGenericControl)cell.Controls[0].Controls[0];
            for (int i = 0; i < ulist.Controls.Count; i++)
            {
                HtmlGenericControl li = (HtmlGenericControl)ulist.Controls[i];

                // Hovering over item i widens divChange to 16 * (i + 1) px, and leaving resets it
                // to 0px.
                li.Attributes.Add("onmouseover",
                    "document.getElementById('" + divChange.ClientID + "').style.width='" + (16 * (i + 1)) + "px';");

                li.Attributes.Add("onmouseout",
                    "document.getElementById('" + divChange.ClientID + "').style.width='0px';");
                // A click posts back the star number, which reaches RaisePostBackEvent.
                li.Attributes.Add("onclick", this.Page.ClientScript.GetPostBackClientHyperlink(this, (i + 1).ToString()));
            }
        }

        #endregion
    }
}

/*
 * Keeps the constraints a request wants returned as extra columns, one entry per case-insensitive
 * name, and raises OnChangedAttrs after each Add that adds something and after each Clear. The
 * CompareToAvailableSelectFields and ToDynSql overloads match entries against the query's
 * available fields by constraint name. ToDynSql also writes the matched SQL expression and column
 * name into each entry before building the SELECT list. Copy builds a new list of new entries that
 * has no subscribers, and it raises no event.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// Extra fields (by constraint) a request wants the query to return; reports every change to
    /// its subscribers.
    /// </summary>
    public class SelectedFields
    {
        public delegate void ChangeAttrs(EventArgs Args);
        public event ChangeAttrs OnChangedAttrs;

        private List<SelectField> _Fields = new List<SelectField>();

        public SelectField this[int index]
        {
            get { return _Fields[index]; }
        }

        public int Count
        {
            get { return _Fields.Count; }
        }

        /// <summary>
        /// A constraint already selected (same name) is not added twice.
        /// </summary>
        public void Add(ConstraintDef constraintDef)
        {
            if (constraintDef == null) throw new ArgumentNullException("constraintDef");
            foreach (SelectField field in _Fields)
                if (String.Compare(field.ConstraintDef.Name, constraintDef.Name, true) == 0) return;
            _Fields.Add(new SelectField(constraintDef));
            if (OnChangedAttrs != null) OnChangedAttrs(new EventArgs());
        }

        public void Clear()
        {
            // Clear notifies even when the list was already empty.
            _Fields.Clear();
            if (OnChangedAttrs != null) OnChangedAttrs(new EventArgs());
        }

        public SelectedFields Copy()
        {
            SelectedFields result = new SelectedFields();
            foreach (SelectField field in _Fields)
                result._Fields.Add(new SelectField(field.ConstraintDef));
            return result;
        }

        public string ToText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (SelectField field in _Fields)
            {
                // Names are joined with commas and no spaces, for example Price,Stock; an empty
                // set gives an empty string.
                if (sb.Length > 0) sb.Append(",");
                sb.Append(field.ConstraintDef.Name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// True when the query offers every selected field; an empty set is always true.
        /// </summary>
        public bool CompareToAvailableSelectFields(List<SelectField> availFields)
        {
            // Each SelectField is passed as an AvalaibleSelectField, so both overloads share one
            // check.
            return CompareToAvailableSelectFields(availFields.ConvertAll<AvalaibleSelectField>(delegate(SelectField f) { return f; }));
        }

        public bool CompareToAvailableSelectFields(List<AvalaibleSelectField> availFields)
        {
            // Stops at the first selected field that has no available match.
            foreach (SelectField field in _Fields)
                if (FindAvailable(availFields, field) == null) return false;
            return true;
        }

        public string ToDynSql(List<SelectField> availFields)
        {
            return ToDynSql(availFields.ConvertAll<AvalaibleSelectField>(delegate(SelectField f) { return f; }));
        }

        /// <summary>
        /// Assigns each selected field the SQL expression and column name of the matching available
        /// field and returns the fields as a SELECT list ("expr as name, ...").
        /// </summary>
        public string ToDynSql(List<AvalaibleSelectField> availFields)
        {
            StringBuilder sb = new StringBuilder();
            foreach (SelectField field in _Fields)
            {
                AvalaibleSelectField avail = FindAvailable(availFields, field);
                if (avail == null) continue;
                field.SqlExpression = avail.SqlExpression;
                // For example, a field for constraint Price matched to expression p.Price with an
                // empty column name gives p.Price as [Price], and each later field is preceded by
                // a comma and a space.
                field.SqlFieldName = String.IsNullOrEmpty(avail.SqlFieldName) ? field.ConstraintDef.Name : avail.SqlFieldName;
                // A matched field without an expression still gets its names written but adds
                // nothing to the list.
                if (String.IsNullOrEmpty(field.SqlExpression)) continue;
                if (sb.Length > 0) sb.Append(", ");
                sb.Append(field.SqlExpression + " as [" + field.SqlFieldName + "]");
            }
            return sb.ToString();
        }

        private static AvalaibleSelectField FindAvailable(List<AvalaibleSelectField> availFields, SelectField field)
        {
            foreach (AvalaibleSelectField avail in availFields)
                if (String.Compare(avail.Constraint, field.ConstraintDef.Name, true) == 0) return avail;
            return null;
        }
    }
}

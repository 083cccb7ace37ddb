using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WebAuditReport
{
    /// <summary>
    /// Represents a operand to a SQL Criterion.
    /// </summary>
    [Serializable]
    public class Operand
    {
        public Int32 id;

        /// <summary>
        /// The value string of the operand.
        /// </summary>
        public String val;

        /// <summary>
        /// Whether the operand is a string that must be escaped.
        /// </summary>
        public Boolean escape;

        /// <summary>
        /// constructs an Operand with the specified ID, text value
        /// </summary>
        /// <param name="id">the id number of this operand.</param>
        /// <param name="val">the text value.</param>
        public Operand(Int32 id, String val)
        {
            this.id = id;
            this.val = val;
            this.escape = false;
        }

        /// <summary>
        /// Constructs an Operand with the specified ID, value and whether the value is to be escaped.
        /// </summary>
        /// <param name="id"> the specified id of the operand. </param>
        /// <param name="val"> the text value of the operand. </param>
        /// <param name="escape"> whether this value should be escaped for the SQL statement. </param>
        public Operand(Int32 id, String val, Boolean escape)
            : this(id, val)
        {
            this.escape = escape;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="op">Operand to copy.</param>
        public Operand(Operand op)
            : this(op.id, op.val, op.escape)
        {
        }
    }
    /// <summary>
    /// Hexadecimal operand
    /// </summary>
    [Serializable]
    public class CriterionDefHex : CriterionDef
    {
        /// <summary>
        /// Constructs and initializes the CriterionDefHex object with its type, name,
        /// operator (the SQL where clause format, e.g. "{0} &amp; {1}")
        /// and whether the criteria should be negated.
        /// </summary>
        /// <param name="name">Name of this criterion. e.g.: Containing Access Right</param>
        /// <param name="op">the SQL operator. &lt;, &lt;=, &gt;, &gt;=, =, &lt;&gt;, in, etc.</param>
        /// <param name="negate">true if this criteria is the opposite of normal. NOT (...)</param>
        public CriterionDefHex(CriterionType type, String name, String op, Boolean negate): base(type, name, op, negate) { }

        /// <summary>
        /// builds a SQL where clause for a criterion that uses one operand.
        /// ALL operators and strings are HEX. Numbers are not
        /// Usually used for checking access rights.
        /// <para>
        /// Format: 
        /// field "negate"? "NOT (" op ops "escape)"? ")"?
        /// </para>
        /// e.g.:
        /// (NOT (? &amp; ? &gt; 0))
        /// </summary>
        /// <param name="field">The column we are performing comparison on.</param>
        /// <param name="operand">the operand value</param>
        /// <param name="queryStringParameters">IList to add original collection of operands to.</param>
        /// <returns>SQL where clause as discussed above.</returns>
        public override String RenderSQLWithOneOperand(String field, String operand,
            Dictionary<String, Object> queryStringParameters)
        {
            // The operand is parsed as base 16 but bound as a decimal string, e.g. "1F" becomes
            // "31".
            Int32 val = Convert.ToInt32(operand, 16);
            String valStr = val.ToString();
            StringBuilder sb = new StringBuilder();

            // NOT ( of cr.AccessRights & @param > 0 
            if (negate)
            {
                sb.Append("NOT (");
            }

            String myOp = this.op;
            if (!RemotingInterface.DatabaseIsSQL)
            {
                // On databases other than SQL Server the infix & is rewritten as BITAND. The match
                // is exact, so it only works when op contains "{0} & {1}" spelled exactly that
                // way.
                myOp = myOp.Replace("{0} & {1}", "BITAND({0}, {1})");
            }
            // Each {1} becomes a positional "?" placeholder, so parameters must be added in the
            // order their placeholders appear.
            String temp = String.Format(myOp, field, "?");
            Int32 index = queryStringParameters.Count + 1;
            // Parameter names count up from the size of the dictionary, e.g. with two entries
            // already present this adds "param3".
            queryStringParameters.Add("param" + index, valStr);
             
            sb.Append(temp);

            if (negate)
            {
                sb.Append(")");
            }

            if (this.type == CriterionType.ALL_ON)
            {
                // ALL_ON adds the same value a second time, for an op format that has a second "?"
                // placeholder.
                queryStringParameters.Add("param" + (queryStringParameters.Count + 1), valStr);
            }

            return sb.ToString();
        }

        public override string RenderSQLWithOneOperand(string field, WebAuditReport.Operand operand, 
            Dictionary<string, object> queryStringParameters)
        {
            return RenderSQLWithOneOperand(field, operand.val, queryStringParameters);
        }
    }

    /// <summary>
    /// A criterion used to filter queries on the audit database.
    /// A criterion contains many operands. A single operand usually goes
    /// along with a standard statement. e.g.: 
    /// <para>
    ///     &lt;fieldname&gt; &lt; &lt;operand&gt;
    ///     i.e., revsion &lt; 23
    /// </para>
    /// </summary>
    [Serializable]
    public class Criterion
    {
        /// <summary>
        /// The definition of this Criterion.
        /// </summary>
        private CriterionDef definition;

        /// <summary>
        /// The column name of this Criterion.
        /// </summary>
        private String field;

        /// <summary>
        /// Constructs a criterion.
        /// </summary>
        /// <param name="type">The criteria type to associate this criterion with.</param>
        /// <param name="field">Column name of this criterion.</param>
        public Criterion(CriterionType type, String field)
        {
            // The definition comes from the shared WholeCriteria lookup by type; a trustee
            // definition holds this criterion's selected users, so it is a copy per criterion.
            CriterionDef BestDefinition = WholeCriteria.Find(type);
            if (BestDefinition is CriterionDefTrustees)
                BestDefinition = new CriterionDefTrustees(type, BestDefinition.name, BestDefinition.op, BestDefinition.negate);
            this.definition = BestDefinition;
            this.field = field;
        }

        public string Name
        {
            get { return definition.name; }
        }
        public CriterionType CriterionType
        {
            get { return definition.type; }
        }

        public List<User> SelectedUsers { 
            // This cast throws InvalidCastException unless the definition is a
            // CriterionDefTrustees.
            set { ((CriterionDefTrustees)definition).SelectedUsers = value; }
        }

        /// <summary>
        /// Add a new operand to be used in the Where clause.
        /// e.g. weebill = "abcdef" => weebill is the Column name
        /// "abcdef" is the operand value which is escaped. Might
        /// also have specified something like: over 1000. In this case,
        /// id = 1000, val = "over".
        /// </summary>
        /// <param name="op">Operand for the SQL WHERE clause.</param>
        public void AddOperand(Operand op)
        {
            this.operands.Add(op);
        }

        private List<Operand> operands = new List<Operand>();
        public List<Operand> Operands
        {
            get
            {
                return this.operands;
            }
        }

        /// <summary>
        /// Modifies an operand already in the operand list.
        /// </summary>
        /// <param name="id">The id of the operand in the operands list to modify.</param>
        /// <param name="newVal">new value to replace the old value.</param>
        public Boolean ModifyOperand(Int32 id, String newVal)
        {
            // Only the first operand with a matching id is changed, and the same applies to
            // RemoveOperand.
            Operand ret = operands.Find(delegate(Operand o) { return o.id == id; });
            
            if (ret == null)
            {
                return false;
            }
            ret.val = newVal;
            return true;
        }        

		/// <summary>
		/// Determines whether an Operand exists with the specified
		/// ID. If the operand is present, it is removed.
		/// </summary>
		/// <param name="id">The id of the operand in the operands list to remove.</param>
		/// <returns><b>true</b> if successful.
		/// <b>false</b> if id not present.</returns>
		public Boolean RemoveOperand(Int32 id)
        {
            Operand ret = this.operands.Find(delegate(Operand o) { return o.id == id; });
            if (ret == null)
            {
                return false;
            }
            this.operands.Remove(ret);
            return true;
        }

		/// <summary>
		/// Determines whether this criterion will appear in a SQL Where clause using
		/// its current state.
		/// </summary>
		/// <returns><b>true</b> if the criterion will be used in a SQL Where clause.
		/// <b>false</b> if the criterion requires nothing from the user and is ignored.
		/// </returns>
		public Boolean InUse
        {
            get
            {
                return definition.InUse(operands);
            }
        }

		/// <summary>
		/// Builds a Sql Where clause based on the current type of criterion and state.
		/// </summary>
		/// <param name="type">Display Filter type: <see cref="DisplayFilterType"/></param>
		/// <param name="queryStringParameters">List of addition query string parameters, for compatibility side bar query
		///   all other queries use the schema provided by the individual databases.
		/// </param>
		/// <param name="whereArg">Field on lhs of the clause e. g. [SELECT whereArg FROM whereTarget WHERE]</param>
		/// <returns>a SQL WHERE clause that can be combined with any other Crierion's Where clauses to create the SQL WHERE clause.
		/// See: <see cref="DisplayFilter.WhereStatement"/></returns>
		public String GetSqlClause(DisplayFilterType type, Dictionary<String, Object> queryStringParameters, String whereArg)
        {
            // Criterion that isn't used doesn't insert a where clause.
            if(!this.InUse) return String.Empty;

            // Default the field unless something is specified.
            String arg = String.IsNullOrEmpty(whereArg) ? field : whereArg;

            // Two types of sql generation are required because of the nature
            // of file path.
            if (type == DisplayFilterType.PATH)
            {
                // The operands are copied so that swapping slashes for path filters does not
                // change the stored values.
                List<Operand> swappedOperands = new List<Operand>();
                foreach (Operand op in this.operands)
                {
                    Operand temp = new Operand(op);
                    temp.val = StringUtil.SwapSlashes(op.val);
                    swappedOperands.Add(temp);
                }
                return definition.RenderSQLString(arg, swappedOperands, queryStringParameters);
            }
            return definition.RenderSQLString(arg, this.operands, queryStringParameters);
        }

		/// <summary>
		/// Removes any operands provided for this criterion.
		/// </summary>
		public void ClearOperands()
		{
			this.operands.Clear();
		}
    }
}

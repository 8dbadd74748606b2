/// <summary>
/// Represents a skill: a term in a taxonomy, or a child of another skill in its parent's taxonomy.
/// </summary>
internal class Skill
{
    #region constructors

    internal Skill(string id, TaxonomyNode taxonomy, Skill parentSkill, string term, bool allowLowerCaseMatch, bool output)
    {
        mId = id;
        mTaxonomy = taxonomy;
        mParentSkill = parentSkill;
        mTerm = term;
        mAllowLowerCaseMatch = allowLowerCaseMatch;
        mOutput = output;
    }

    #endregion


    #region properties

    /// <summary>
    /// Gets the Id of this skill. This value is unique within the context of a Root taxonomy.
    /// </summary>
    public string Id
    {
        get { return mId; }
    }

    /// <summary>
    /// Gets the taxonomy of this skill; a child skill has its parent's.
    /// </summary>
    public TaxonomyNode Taxonomy
    {
        get { return mTaxonomy; }
    }

    /// <summary>
    /// Gets the parent skill of this skill. Null if the skill belongs directly to its taxonomy.
    /// </summary>
    public Skill ParentSkill
    {
        get { return mParentSkill; }
    }

    public string Term
    {
        get { return mTerm; }
    }

    public bool AllowLowerCaseMatch
    {
        get { return mAllowLowerCaseMatch; }
    }

    public bool Output
    {
        get { return mOutput; }
    }

    #endregion


    /// <summary>
    /// Creates a child skill in this skill's taxonomy and registers it with the root.
    /// </summary>
    public Skill AddChild(string id, string term, bool allowLowerCaseMatch, bool output)
    {
        var child = new Skill(id, Taxonomy, this, term, allowLowerCaseMatch, output);

        Taxonomy.Root.RegisterSkill(child);

        return child;
    }


    #region fields

    private readonly string mId;
    private readonly TaxonomyNode mTaxonomy;
    private readonly Skill mParentSkill;
    private readonly string mTerm;
    private readonly bool mAllowLowerCaseMatch;
    private readonly bool mOutput;

    #endregion
}

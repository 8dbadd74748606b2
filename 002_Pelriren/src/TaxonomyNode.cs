using System;
using System.Collections.Generic;

/// <summary>
/// Represents a taxonomy.
/// </summary>
[System.Reflection.Obfuscation(Feature = "encryptmethods;encryptstrings", Exclude = false, ApplyToMembers = true)]
internal class TaxonomyNode
{

    #region constructors

    internal TaxonomyNode(SkillTaxonomy root, TaxonomyNode parent, string id, string name)
    {
        if (root == null) { throw new ArgumentNullException("root"); }
        if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException("id"); }
        if (string.IsNullOrEmpty(name)) { throw new ArgumentException("Parameter is null or empty", "name"); }

        mRoot = root;
        mParent = parent;
        mId = id;
        mName = name;
    }

    #endregion


    #region properties

    /// <summary>
    /// Gets the Id of this taxonomy. This value is unique within the context of a Root taxonomy.
    /// </summary>
    public string Id
    {
        get { return mId; }
    }

    /// <summary>
    /// Gets the parent taxonomy of this taxonomy. Null if this is a root.
    /// </summary>
    public TaxonomyNode Parent
    {
        get { return mParent; }
    }

    /// <summary>
    /// Gets an enumeration of the taxonomies that are direct children of this one.
    /// </summary>
    public IEnumerable<TaxonomyNode> Children
    {
        get
        {
            foreach (TaxonomyNode tax in Root.Taxonomies)
            {
                if (tax.Parent == this)
                {
                    yield return tax;
                }
            }
        }
    }


    /// <summary>
    /// Gets or sets the Term for this taxonomy.
    /// </summary>
    public string Name
    {
        get { return mName; }
        set
        {
            if (TextUtil.IsBlank(value))
            {
                throw new ArgumentNullException("value", "Cannot be null, empty or all whitespace.");
            }

            mName = value;
        }
    }

    /// <summary>
    /// Gets the root of this taxonomy.
    /// </summary>
    public SkillTaxonomy Root
    {
        get { return mRoot; }
    }
    #endregion


    public TaxonomyNode AddChild(string id, string name)
    {
        var t = new TaxonomyNode(Root, this, id, name);

        Root.AddTaxonomy(t);

        return t;
    }



    /// <summary>
    /// Determines whether this taxonomy contains the given skill.
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public bool IsInTaxonomy(string skillId)
    {
        var skill = Root.FindSkill("SKILL_LOOKUP_KEY_PLACEHOLDER", skillId);
        if (skill == null)
        {
            return false;
        }

        var tax = skill.Taxonomy;
        while (tax != null)
        {
            if (tax.Id == Id)
            {
                return true;
            }

            tax = tax.Parent;
        }

        return false;
    }


    /// <summary>
    /// Determines whether this taxonomy is the parent of (at some level or another of the ancestry tree for the given taxonomy id) the given taxonomy.
    /// Meaning that the given taxonomy can be rolled up to and belongs under this taxonomy.
    /// </summary>
    /// <param name="childTaxonomyId"></param>
    /// <returns></returns>
    public bool IsAncestorOf(string childTaxonomyId)
    {
        var tax = Root.FindTaxonomy(childTaxonomyId);
        if (tax == null)
        {
            return false;
        }

        var candidate = tax.Parent;
        while (candidate != null)
        {
            if (candidate.Id == Id)
            {
                return true;
            }

            candidate = candidate.Parent;
        }

        return false;
    }


    /// <summary>
    /// Returns the taxonomy with the given id from the root of this taxonomy.
    /// </summary>
    /// <param name="taxonomyId"></param>
    /// <returns>The taxonomy with the given taxonomy id, or null if it is not found.</returns>
    public TaxonomyNode GetTaxonomy(string taxonomyId)
    {
        return Root.FindTaxonomy(taxonomyId);
    }

    /// <summary>
    /// Removes the skill with the given id from the root of this taxonomy.
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public bool RemoveSkill(string skillId)
    {
        return Root.RemoveSkillById(skillId);
    }


    public override string ToString()
    {
        return Id + ", " + Name;
    }


    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return IsSameNode(obj as TaxonomyNode);
    }

    public bool IsSameNode(TaxonomyNode other)
    {
        if ((object)other == null)
        {
            return false;
        }

        return Id == other.Id && Root.Id == other.Root.Id;
    }

    public static bool operator ==(TaxonomyNode x, TaxonomyNode y)
    {
        // If both are null, or both are same instance, return true.
        if ((object) x == (object) y)
        {
            return true;
        }

        // If one is null, but not both, return false.
        if ((object) x == null)
        {
            return false;
        }

        // Return true if the fields match:
        return x.IsSameNode(y);
    }


    public static bool operator !=(TaxonomyNode x, TaxonomyNode y)
    {
        // If both are null, or both are same instance, return false.
        if ((object) x == (object) y)
        {
            return false;
        }

        // If one is null, but not both, return true.
        if ((object) x == null)
        {
            return true;
        }

        // Return true if the fields differ:
        return !x.IsSameNode(y);
    }




    #region fields

    private readonly string mId;
    private readonly TaxonomyNode mParent;
    private readonly SkillTaxonomy mRoot;

    private string mName;

    #endregion
}

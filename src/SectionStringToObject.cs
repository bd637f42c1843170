/// <summary>
/// Turns the decoded text of a section file into the mode's level list.
/// </summary>
public delegate object SectionStringToObject(string sectionText);

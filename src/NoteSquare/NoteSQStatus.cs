namespace NoteSquare
{
    /// <summary>Which panel of the square is in front.</summary>
    public enum NoteSQStatus
    {
        Top,
        Category,
        List,
        Detail,
        Agree,
        Input,
        Preview
    }

    /// <summary>What the input panel is writing: a note, a reply or an edit of an own comment.</summary>
    public enum InputMode
    {
        Note,
        Reply,
        Update
    }

    /// <summary>What the list panel shows, so paging asks again for the same.</summary>
    public enum ListType
    {
        Category,
        Search,
        NewNote
    }
}

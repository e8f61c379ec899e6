namespace Lms.Elifba {
    /// <summary>
    /// Values step by 100 with lower-case names; 0 is no member.
    /// </summary>
    public enum EbSpeakerMode{
        teacher = 100,
        children = 200,
        teacher_children = 300, //sırayla öğretmen ve çocuk konuşur
        teacher_record = 400
    }
}

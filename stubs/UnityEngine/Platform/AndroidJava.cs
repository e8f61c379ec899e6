// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity engine): inert, as no Java runtime is
// present; calls do nothing and return default values, except that a Java object asked for is an inert object
// (not null), so call chains such as GetStatic<AndroidJavaObject>(...).Call(...) run.
namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected readonly string className;

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Inert<T>(methodName);
        public T GetStatic<T>(string fieldName) => Inert<T>(fieldName);

        static T Inert<T>(string name) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default;
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

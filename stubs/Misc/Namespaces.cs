// Stand-ins for Firebase.Analytics, Mad2D, Mad.Core and Mad.Pool: src/ only imports these namespaces, so each holds one type.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics { }
}

namespace Mad2D
{
    public static class StandInMad2D { }
}

namespace Mad.Core
{
    public static class StandInMadCore { }
}

namespace Mad.Pool
{
    public static class StandInMadPool { }
}

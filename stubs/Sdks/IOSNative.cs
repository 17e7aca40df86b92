// Stand-in for Stan's Assets IOS Native StoreKit review prompt (SA.IOSNative.StoreKit): never available here.
namespace SA.IOSNative.StoreKit
{
    // Member names are spelt as the calling code spells them.
    public static class SK_StoreReviewController
    {
        public static bool IsAvaliable
        {
            get { return false; }
        }

        public static void RrequestReview()
        {
        }
    }
}

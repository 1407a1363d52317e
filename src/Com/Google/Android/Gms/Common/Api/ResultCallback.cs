namespace Com.Google.Android.Gms.Common.Api {


    // Declaration: Com.Google.Android.Gms.Common.Api.ResultCallback<T>
    public interface ResultCallback<R> where R : Result {

        // Not generating fields
        // Not generating event addons
        // Not generating event removers

        // JNIHelper: Not generating method void OnResult(T arg_Result_1)

        // Not generating delegate-based methods

        // Not generating generic static methods

        void onResult (R arg_Result_1);
    }
}

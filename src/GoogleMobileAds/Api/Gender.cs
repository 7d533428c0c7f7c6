using UnityEngine;

namespace GoogleMobileAds.Api {
    // Specifies the user's gender.
    public enum Gender {
        // Device's SDK reported unknown gender.
        Unknown = 0,

        // User is male.
        Male = 1,

        // User is female.
        Female = 2
    }
}

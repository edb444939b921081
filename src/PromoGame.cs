/// <summary>
/// Another game to promote, parsed from JSON. The description is replaced by the entry for the
/// current Translation language when descriptionLocalized has one. Icons come from image_v2 and
/// bigImage_v2 when present, and from image and bigImage otherwise. readPackage builds an
/// ApplicationPackage from the nested package object: the Android package, the iOS schema and the
/// App Store id.
/// </summary>
public class PromoGame : JSONSupport  {
    public ApplicationPackage package;
    public string title;
    public string description;
    public string smallIcon;
    public string bigIcon;

    public PromoGame () {}

    private ApplicationPackage readPackage (JSONObject obj) {
        ApplicationPackage appPackage = new ApplicationPackage ();
        appPackage.androidPackage = obj.getString ("androidPackage");
        appPackage.iosSchema = obj.getString ("iosSchema");
        appPackage.iosAppStoreId = obj.getString ("iosAppStoreId");
        return appPackage;
    }

    public override void fromJSON(JSONObject obj) {
        title = obj.getString ("title");
        description = obj.getString ("description");

        if (obj.hasKey ("descriptionLocalized")) {
            JSONObject desc_loc = obj.getObject ("descriptionLocalized");
            string language = Translation.Instance.language;
            if (desc_loc.hasKey (language)) {
                description = desc_loc.getString (language);
            }
        }

        if (obj.hasKey ("image_v2")) {
            smallIcon = obj.getString ("image_v2");
        } else {
            smallIcon = obj.getString ("image");
        }

        if (obj.hasKey ("bigImage_v2")) {
            bigIcon = obj.getString ("bigImage_v2");
        } else {
            bigIcon = obj.getString ("bigImage");
        }
        

        package = readPackage (obj.getObject ("package"));
    }
}

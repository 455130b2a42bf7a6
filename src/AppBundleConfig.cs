/*
 * Registers one script bundle per page or user-control script in ~/Forms/js, each holding a single
 * file, so a page can request just its own script by a fixed virtual path. Views refer to these
 * bundles by the paths given here, so renaming a path means changing every view that renders it.
 */
using System.Web;
using System.Web.Optimization;

namespace Re3ayaApp
{
    public static class AppBundleConfig
    {
        /// <summary>
        /// Fills the given collection and returns nothing. Each bundle is later looked up in that
        /// collection by its virtual path.
        /// </summary>
        public static void RegisterBundles(BundleCollection bundles)
        {
            // BundleTable is static and shared with the other bundle registrations, which set the
            // same value. When it is true, each bundle is served as one minified response even
            // when the site compiles in debug mode.
            BundleTable.EnableOptimizations = true;
            // Most bundles have the form ~/App/Js/<Name> and point at ~/Forms/js/js<Name>.js. New
            // page scripts can follow the same pattern.
            bundles.Add(new ScriptBundle("~/App/Js/PatientManagement").Include("~/Forms/js/jsPatientManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/ICUPatientManagement").Include("~/Forms/js/jsICUPatientManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/DiagnoseManagement").Include("~/Forms/js/jsDiagnoseManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/HospitalBedManagement").Include("~/Forms/js/jsHospitalBedManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/HospitalBedStateManagement").Include("~/Forms/js/jsHospitalBedStateManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/HospitalCareTypeManagement").Include("~/Forms/js/jsHospitalCareTypeManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/HospitalEquipmentStateManagement").Include("~/Forms/js/jsHospitalEquipmentStateManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/HospitalManagement").Include("~/Forms/js/jsHospitalManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/HospitalRoomManagement").Include("~/Forms/js/jsHospitalRoomManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/HospitalVentilatorManagement").Include("~/Forms/js/jsHospitalVentilatorManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/HospitalVentilatorStateManagement").Include("~/Forms/js/jsHospitalVentilatorStateManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientAdministrationReport").Include("~/Forms/js/jsPatientAdministrationReport.js"));
            bundles.Add(new ScriptBundle("~/App/Js/OutingReasonManagement").Include("~/Forms/js/jsOutingReasonManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientStateManagement").Include("~/Forms/js/jsPatientStateManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientVisitCareManagement").Include("~/Forms/js/jsPatientVisitCareManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientVisitDiagnoseManagement").Include("~/Forms/js/jsPatientVisitDiagnoseManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientVisitMedicalRecordManagement").Include("~/Forms/js/jsPatientVisitMedicalRecordManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/ReceptionPatientManagement").Include("~/Forms/js/jsReceptionPatientManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/ReceptionPatientManagementDemo").Include("~/Forms/js/jsReceptionPatientManagementDemo.js"));
            bundles.Add(new ScriptBundle("~/App/Js/RelativeTypeManagement").Include("~/Forms/js/jsRelativeTypeManagement.js"));
            // From here to the PatientVisitResidenceAdd bundle, the file names start with jsuc,
            // but the bundle paths keep only the part after it. For example, views render
            // ~/App/Js/ChangeVentilator to get jsucChangeVentilator.js.
            bundles.Add(new ScriptBundle("~/App/Js/ChangeVentilator").Include("~/Forms/js/jsucChangeVentilator.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientVisitAttachmentSlid").Include("~/Forms/js/jsucPatientVisitAttachmentSlid.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientVisitCareAdd").Include("~/Forms/js/jsucPatientVisitCareAdd.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientVisitDiagnoseAdd").Include("~/Forms/js/jsucPatientVisitDiagnoseAdd.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientVisitMedicalRecordAttachment").Include("~/Forms/js/jsucPatientVisitMedicalRecordAttachment.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientVisitMedicalRecordSlid").Include("~/Forms/js/jsucPatientVisitMedicalRecordSlid.js"));
            bundles.Add(new ScriptBundle("~/App/Js/PatientVisitResidenceAdd").Include("~/Forms/js/jsucPatientVisitResidenceAdd.js"));
            bundles.Add(new ScriptBundle("~/App/Js/UserManagement").Include("~/Forms/js/jsUserManagement.js"));
            // These two paths keep the js prefix of their file names, unlike the rest. Views must
            // request them exactly as written, for example
            // ~/App/Js/jsHospitalOxygenTankManagement.
            bundles.Add(new ScriptBundle("~/App/Js/jsHospitalOxygenTankManagement").Include("~/Forms/js/jsHospitalOxygenTankManagement.js"));
            bundles.Add(new ScriptBundle("~/App/Js/jsHospitalOxygenTankRateManagement").Include("~/Forms/js/jsHospitalOxygenTankRateManagement.js"));

        }

    }
}

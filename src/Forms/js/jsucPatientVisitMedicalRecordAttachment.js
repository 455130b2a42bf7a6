// ucPatientVisitMedicalRecordAttachment: add attachments to a visit (files go as data URLs in AttachFileUrl[].File).

window.ucPatientVisitMedicalRecordAttachment = (function () {
    var pop, desc, visitId, after;
    $(function () {
        desc = $("#maDescription").dxTextArea({ placeholder: "الوصف" }).dxTextArea("instance");
        $("#maSave").dxButton({
            text: "حفظ", type: "success", onClick: function () {
                r3.files($("#maFiles")[0], function (files) {
                    r3.post("/api/PatientVisitAttachment/Post", { PatientVisitID: visitId, MedicalDescription: desc.option("value"), AttachFileUrl: files },
                        function () { pop.hide(); if (after) after(); });
                });
            }
        });
    });
    return {
        show: function (id, done) {
            visitId = id; after = done;
            pop = pop || r3.pop("ucPatientVisitMedicalRecordAttachmentBody", "إضافة مرفقات", 500);
            desc.option("value", ""); $("#maFiles").val("");
            pop.show();
        }
    };
})();

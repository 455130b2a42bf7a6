// Dashboards: one hospital (HospitalDashboard?HospitalID=n) or, with no HospitalID, all hospitals (the ministry dashboard of Forms/Index).

$(function () {
    var id = +(new URLSearchParams(location.search).get("HospitalID") || 0), root = $("#dashboard"), detail, detailTitle;
    var table = function (title) { return $("<table border='1' cellpadding='4' style='border-collapse:collapse;margin-bottom:10px'>").appendTo($("<div>").append($("<h4>").text(title)).appendTo(root)); };
    var hasUc = function (n) { return !!window[n]; };
    function show(title, url) {
        detailTitle.text(title);
        r3.get(url, function (rows) {
            rows = $.isArray(rows) ? rows : [];
            var cols = rows.length ? Object.keys(rows[0]).map(function (k) { return { dataField: k }; }) : [];
            if (rows.length && "HospitalID" in rows[0] && !id)
                cols.push({ caption: "", cellTemplate: function (c, o) { $("<a>").attr("href", "/Forms/HospitalDashboard?HospitalID=" + o.data.HospitalID).text("لوحة المستشفى").appendTo(c); } });
            if (rows.length && "PatientVisitID" in rows[0] && hasUc("ucPatientVisitMedicalRecordSlid"))
                cols.push({ type: "buttons", buttons: [
                    { text: "الملف", onClick: function (e) { ucPatientVisitMedicalRecordSlid.show(e.row.data.PatientVisitID); } },
                    { text: "المرفقات", onClick: function (e) { ucPatientVisitAttachmentSlid.show(e.row.data.PatientVisitID); } },
                    { text: "التشخيص", onClick: function (e) { ucPatientVisitDiagnoseAdd.show(e.row.data.PatientVisitID); } },
                    { text: "الرعاية", onClick: function (e) { ucPatientVisitCareAdd.show(e.row.data.PatientVisitID); } },
                    { text: "جهاز التنفس", onClick: function (e) { ucChangeVentilator.show({ PatientVisitID: e.row.data.PatientVisitID, IsVentilatorNeeded: e.row.data.IsVentilatorNeeded === "نعم" || e.row.data.IsVentilatorNeeded === true }, ""); } }] });
            detail.option({ columns: cols, dataSource: rows });
        });
    }
    function rowsOf(t, data, items) {
        items.forEach(function (it) {
            var v = data ? data[it[0]] : null, td = $("<td>");
            if (it[2] && v) $("<a href='javascript:void(0)'>").text(v).on("click", function () { show(it[1], "/api/" + it[2] + "/" + id); }).appendTo(td);
            else td.text(v == null ? 0 : v);
            $("<tr>").append($("<th>").text(it[1]), td).appendTo(t);
        });
    }
    var dashboardRoute = "HospitalDashboard/";
    var patientTable = table("المرضى"), bedTable = table("الأسرة"), ventilatorTable = table("أجهزة التنفس"), statisticTable = table("إحصاء المرضى"), followUpTable = table("متابعة المرضى"),
        oxygenTable = table("خزانات الأكسجين");
    r3.get("/api/HospitalDashboard/GetDashboardData/" + id, function (d) {
        rowsOf(patientTable, d, [["AllPatientVisitTotalCount", "كل الزيارات"], ["PatientVisitTotalCount", "المرضى الحاليون"],
            ["PatientVisitOnBedCount", "على سرير عناية", dashboardRoute + "MasterDashboardICUPatientTable"], ["PatientVisitOnBedWithVentilatorCount", "على سرير مع جهاز تنفس"],
            ["PatientVisitOnBedWithoutVentilatorCount", "على سرير بدون جهاز تنفس"], ["PatientVisitWaitingCount", "في الانتظار", dashboardRoute + "MasterDashboardWaitingPatientTable"],
            ["PatientVisitWaitingWithVentilatorCount", "في الانتظار ويحتاج جهاز تنفس"], ["PatientVisitWaitingWithoutVentilatorCount", "في الانتظار ولا يحتاج جهاز تنفس"],
            ["PatientVisitOutBedCount", "خرجوا"]]);
        rowsOf(bedTable, d, [["BedTotalCount", "كل الأسرة"], ["BedOccupiedCount", "مشغولة", dashboardRoute + "MasterDashboardHospitalBedInUseTable"],
            ["BedEmptyCount", "فارغة", dashboardRoute + "MasterDashboardHospitalBedAvailableTable"], ["BedReadyCount", "جاهزة"],
            ["BedMaintenanceCount", "في الصيانة", dashboardRoute + "MasterDashboardHospitalBedMaintenanceTable"], ["BedMaintenanceCost", "تكلفة الصيانة"]]);
        rowsOf(ventilatorTable, d, [["VentilatorTotalCount", "كل الأجهزة"], ["VentilatorOccupiedCount", "مشغولة", dashboardRoute + "MasterDashboardHospitalVentilatorInUseTable"],
            ["VentilatorEmptyCount", "فارغة", dashboardRoute + "MasterDashboardHospitalVentilatorAvailableTable"], ["VentilatorReadyCount", "جاهزة"],
            ["VentilatorMaintenanceCount", "في الصيانة", dashboardRoute + "MasterDashboardHospitalVentilatorMaintenanceTable"], ["VentilatorMaintenanceCost", "تكلفة الصيانة"]]);
        // Each oxygen tank's last reading (OxygenJsonRate: the rows of sp_GetHospitalOxygenTankLastRate).
        var heads = [["OxygenTankTitle", "الخزان"], ["HospitalName", "المستشفى"], ["LastReadingValue", "آخر قراءة"],
            ["LastReadingPercentage", "النسبة %"], ["LastReadingTime", "وقت القراءة"], ["OxygenMinCapacity", "الحد الأدنى"],
            ["TimeOfEmptyTank", "الوصول إلى الحد الأدنى"], ["TimeRemainingPerHour", "الساعات المتبقية"]];
        $("<tr>").append(heads.map(function (h) { return $("<th>").text(h[1]); })).appendTo(oxygenTable);
        JSON.parse((d && d.OxygenJsonRate) || "[]").forEach(function (k) {
            $("<tr>").append(heads.map(function (h) { return $("<td>").text(k[h[0]] == null ? "" : k[h[0]]); })).appendTo(oxygenTable);
        });
    });
    r3.get("/api/Dashboard/GetHospitalPatientStatistic/" + id, function (s) {
        var u = (s && s.UgorPatients) || {};
        rowsOf(statisticTable, $.extend({}, s, u), [["TotalPatients", "المسجلون"], ["TotalRegisterPatientVentilatorNeeded", "المسجلون ويحتاجون جهاز تنفس"],
            ["TotalRegisterPatientVentilatorNotNeeded", "المسجلون ولا يحتاجون جهاز تنفس"], ["TotalMdico", "في الانتظار"],
            ["TotalWaitingVentilatorNeeded", "في الانتظار ويحتاجون جهاز تنفس"], ["TotalWaitingVentilatorNotNeeded", "في الانتظار ولا يحتاجون جهاز تنفس"]]);
    });
    r3.get("/api/HospitalDashboard/GetHospitalDashboardData/" + id, function (d) {
        rowsOf(followUpTable, d, [["MissedPatientInformationRecordCount", "مرضى بلا سجل حديث", dashboardRoute + "MissedPatientInformationRecordList"],
            ["MissedPatientDoctorTransactionCount", "مرضى بلا متابعة طبيب", dashboardRoute + "MissedPatientDoctorTransactionList"],
            ["OldestICUPatientPeriod", "أقدم مريض عناية (دقائق)"], ["OldestWaitingPatientPeriod", "أقدم مريض انتظار (دقائق)"]]);
    });
    var links = $("<div>").appendTo(root);
    [["الأطباء", dashboardRoute + "HospitalDashboardDoctorTable"], ["لوحة المستشفيات", dashboardRoute + "HospitalMedicalDashboard"]].forEach(function (l) {
        $("<span style='margin-left:8px'>").appendTo(links).dxButton({ text: l[0], onClick: function () { show(l[0], "/api/" + l[1] + "/" + id); } });
    });
    detailTitle = $("<h4>").appendTo(root);
    detail = $("<div>").appendTo(root).dxDataGrid({ dataSource: [], showBorders: true, columnAutoWidth: true, noDataText: "لا توجد بيانات" }).dxDataGrid("instance");
});

// Header, side menu and notification list of the master page (also used by the root Index page).
// Each part runs only when its element is on the page.
$(function () {
    function text(s) { return $('<span>').text(s == null ? '' : s); }
    function post(url) { return $.ajax({ url: url, type: 'POST', contentType: 'application/json', data: '' }); }

    // Side menu: api/LoadMenu returns the <ul id="ulMenu"> HTML as a JSON string.
    if ($('#sideMenu').length) {
        $.get('/api/LoadMenu').done(function (html) {
            $('#sideMenu').html(html);
            // Open the group that holds the current page.
            $('#ulMenu ul.assignments a').each(function () {
                if (this.pathname.toLowerCase() === location.pathname.toLowerCase())
                    $(this).closest('ul.assignments').removeClass('hide');
            });
        });
        $(document).on('click', '#ulMenu li.chaps > a', function (e) {
            if ($(this).attr('href') === '#') e.preventDefault();
            $(this).siblings('ul.assignments').toggleClass('hide');
        });
    }

    // Header: user name, job title, hospital and avatar.
    if ($('#headerUserName').length) {
        $('#headerAvatar, #imProfile').on('error', function () { $(this).hide(); });
        $.get('/api/MenuData/GetMenuHeaderData').done(function (d) {
            if (!d) return;
            $('#headerUserName').text(d.UserFullName || '');
            $('#headerJobTitle').text(d.JobTitle || '');
            $('#headerHospitalName').text(d.HospitalName || '');
            if (d.ImageProfileUrl) $('#headerAvatar, #imProfile').attr('src', d.ImageProfileUrl);
        });
    }

    // Notifications: count of unread ones, a list of 10 per page, read/hide one or all.
    var $list = $('#notificationList'), index = 0;
    if (!$list.length) return;
    var $count = $('#notificationCount, #lblCount');

    function item(n) {
        var li = $('<li>').toggleClass('unread', !n.IsRead).attr('data-id', n.Id);
        $('<a href="#" class="notificationOpen">').append(text(n.NotificationMessage))
            .attr('data-url', n.PageUrl || '').appendTo(li);
        $('<a href="#" class="notificationHide" title="إخفاء">&times;</a>').appendTo(li.append(' '));
        li.append('<br/>').append(text(n.EmployeeName)).append(' - ').append(text(n.InsertionDate));
        return li;
    }

    function load(i) {
        $.get('/api/Notification/GetNotification', { index: i }).done(function (d) {
            index = i;
            $count.text(d.UnReadCount > 0 ? d.UnReadCount : '');
            $list.empty();
            $.each(d.EmployeeNotificationList || [], function (_, n) { if (!n.IsHidien) $list.append(item(n)); });
            if (!$list.children().length) $list.append($('<li>').text('لا توجد إشعارات'));
            $('#notificationPrev').toggle(index > 0);
            $('#notificationNext').toggle((index + 1) * 10 < d.UnAllCount);
        });
    }
    load(0);

    $('#notificationToggle').on('click', function (e) {
        e.preventDefault();
        var $panel = $('#notificationPanel').toggleClass('hide');
        if (!$panel.hasClass('hide') && $count.first().text() !== '')
            post('/api/Notification/ClearNotificationCount').done(function () { $count.text(''); });
    });
    $('#notificationPrev').on('click', function (e) { e.preventDefault(); load(Math.max(index - 1, 0)); });
    $('#notificationNext').on('click', function (e) { e.preventDefault(); load(index + 1); });
    $list.on('click', '.notificationOpen', function (e) {
        e.preventDefault();
        var url = $(this).attr('data-url').replace(/^~/, '');
        var id = $(this).closest('li').attr('data-id');
        post('/api/Notification/ReadNotification?notificationid=' + id).always(function () {
            if (url) location.href = url; else load(index);
        });
    });
    $list.on('click', '.notificationHide', function (e) {
        e.preventDefault();
        post('/api/Notification/HideNotification?notificationid=' + $(this).closest('li').attr('data-id'))
            .done(function () { load(index); });
    });
    $('#notificationReadAll').on('click', function (e) {
        e.preventDefault();
        post('/api/Notification/ReadAllNotification').done(function () { load(index); });
    });
    $('#notificationHideAll').on('click', function (e) {
        e.preventDefault();
        post('/api/Notification/HideAllNotification').done(function () { load(0); });
    });
    // Every notification of the user; the server sends the sender as an HTML image + name.
    $('#notificationShowAll').on('click', function (e) {
        e.preventDefault();
        $.get('/api/Notification/BindallNofification').done(function (items) {
            $list.empty();
            $.each(items || [], function (_, n) {
                $('<li>').attr('data-id', n.Id).append($('<div>').html(n.EmployeeName))
                    .append(text(n.NotificationMessage)).append(' - ').append(text(n.InsertionDate)).appendTo($list);
            });
            if (!$list.children().length) $list.append($('<li>').text('لا توجد إشعارات'));
            $('#notificationPrev, #notificationNext').hide();
        }).fail(function () { $list.empty().append($('<li>').text('تعذر تحميل الإشعارات')); });
    });
});
